/*
 * Reads the installed .NET Framework version from the local machine registry and checks it against
 * a required minimum. GetInstalledVersion tries DotNet45Plus, which maps the numeric Release value
 * to a label, then falls back to DotNet1To4, which scans older per-version keys. MeetsVersion
 * trims " or later" from both labels, pads them to four parts and compares them as System.Version
 * values.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace SolleVo.Utility
{
    public static class DotNETFramework
    {
        #region Private Variables

        private const string csDotNet45PlusKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const string csDotNet1To4Key = @"SOFTWARE\Microsoft\NET Framework Setup\NDP";
        private const string csOrLaterString = " or later";

        #endregion
        #region Public Functions

        /// <summary>
        /// Returns the first non-empty probe result and throws DotNETVersionException when both are
        /// empty, so callers never get an empty string.
        /// </summary>
        public static string GetInstalledVersion()
        {
            string sVersion = DotNet45Plus();

            if (string.IsNullOrEmpty(sVersion))
                sVersion = DotNet1To4();

            if (string.IsNullOrEmpty(sVersion))
                throw new DotNETVersionException("No version of .NET detected.");

            return sVersion;            
        }

        public static bool MeetsVersion(string sMinVersion)
        {
            string sInstVersion = GetInstalledVersion();

            // The suffix must go before FillVersionParts, which rejects non-integer parts; "4.6.2
            // or later" then counts as exactly 4.6.2.
            if (sInstVersion.IndexOf(csOrLaterString) > -1)
                sInstVersion = sInstVersion.Substring(0, sInstVersion.IndexOf(csOrLaterString));

            if (sMinVersion.IndexOf(csOrLaterString) > -1)
                sMinVersion = sMinVersion.Substring(0, sMinVersion.IndexOf(csOrLaterString));

            sInstVersion = FillVersionParts(sInstVersion);
            sMinVersion = FillVersionParts(sMinVersion);


            Version verInst = new Version(sInstVersion);
            Version verMin = new Version(sMinVersion);

            if (verInst.CompareTo(verMin) >= 0)
                return true;

            return false;
        }

        #endregion
        #region Private Functions

        private static string FillVersionParts(string sVersion)
        {
            string[] sVersions = sVersion.Split('.');

            if (sVersions.Length > 4
                || sVersions.Any(a => !Common.IsInteger(a)))
                throw new DotNETVersionException(".NET version must contain 4 or fewer integer components and may " +
                    "optionally end in \"" + csOrLaterString + "\".");

            if (sVersions.Length == 4)
                return sVersion;

            string[] sNewVersions = new string[4];

            for (int i = 0; i < 4; i++)
            {
                if (i < sVersions.Length)
                    sNewVersions[i] = sVersions[i];
                else
                    sNewVersions[i] = "0";
            }

            return string.Join(".", sNewVersions);
        }

        /// <summary>
        /// Scans subkeys of the NDP key whose names start with "v", last name first, and returns
        /// the Version of the first one with Install equal to "1"; a missing NDP key or no match
        /// gives an empty string.
        /// </summary>
        private static string DotNet1To4()
        {
            using (RegistryKey baseKey = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, ""))
            using (RegistryKey ndpKey = baseKey.OpenSubKey(csDotNet1To4Key))
            {
                if (ndpKey == null)
                    return "";

                string sVersion = "";
                string sInstall = "";
                string[] vKeyNames = ndpKey.GetSubKeyNames();
                
                for (int i = vKeyNames.Length - 1; i >= 0; i--)
                {
                    if (vKeyNames[i].StartsWith("v"))
                    {
                        using (RegistryKey versionKey = ndpKey.OpenSubKey(vKeyNames[i]))
                        {
                            sInstall = versionKey.GetValue("Install", "").ToString();
                            sVersion = versionKey.GetValue("Version", "").ToString();
                            // With no Install value on the version key, its child keys supply the
                            // version instead, the first child with Install "1" winning; an
                            // Install other than "1" skips this version.
                            if (string.IsNullOrEmpty(sInstall))
                            {
                                string[] subKeyNames = versionKey.GetSubKeyNames();
                                foreach (string sNameSubKey in subKeyNames)
                                {
                                    using (RegistryKey subKey = versionKey.OpenSubKey(sNameSubKey))
                                    {
                                        sInstall = subKey.GetValue("Install", "").ToString();
                                        sVersion = subKey.GetValue("Version", "").ToString();
                                        if (sInstall.Equals("1"))
                                            return sVersion;
                                    }
                                }
                            }
                            else if (sInstall.Equals("1"))
                                return sVersion;
                        }
                    }
                }
                return string.Empty;
            }
        }

        private static string DotNet45Plus()
        {
            // Reads through the 32-bit registry view and returns an empty string when the key or
            // its Release value is absent.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(csDotNet45PlusKey, false))
            {
                if (ndpKey == null || ndpKey.GetValue("Release") == null)
                    return "";

                int iRelease = (int)ndpKey.GetValue("Release");

                // Thresholds are checked highest first, so the first match wins: Release 394300
                // passes only from 394254 down and yields "4.6.1"; below 378389 yields an empty
                // string.
                if (iRelease >= 394802)
                    return "4.6.2 or later";
                if (iRelease >= 394254)
                    return "4.6.1";
                if (iRelease >= 393295)
                    return "4.6";
                if (iRelease >= 379893)
                    return "4.5.2";
                if (iRelease >= 378675)
                    return "4.5.1";
                if (iRelease >= 378389)
                    return "4.5";
                return "";
            }
        }

        #endregion        
    }
}
