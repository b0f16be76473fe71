/*
 * Each test writes a Release DWORD under the .NET 4.5+ setup key and checks how DotNETFramework
 * maps it to version text and compares against requested versions. xUnit makes a new instance for
 * each test and disposes it afterwards, so the key is removed after every test.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace SolleVo.Utility.Tests
{
    /// <summary>
    /// Writes the Release value that the library reads; Mono keeps Registry.LocalMachine in files.
    /// </summary>
    public class DotNETFrameworkTests : IDisposable
    {
        private const string csDotNet45PlusKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";

        /// <summary>
        /// CreateSubKey opens the key if it already exists, so one test can overwrite Release
        /// several times in a row.
        /// </summary>
        private static void SetRelease(int iRelease)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(csDotNet45PlusKey))
            {
                key.SetValue("Release", iRelease, RegistryValueKind.DWord);
            }
        }

        public void Dispose()
        {
            // Passing false means no error is raised when a test never created the key.
            Registry.LocalMachine.DeleteSubKeyTree(csDotNet45PlusKey, false);
        }

        [Fact]
        public void GetInstalledVersionMapsTheRelease()
        {
            SetRelease(394802);
            Assert.Equal("4.6.2 or later", DotNETFramework.GetInstalledVersion());

            SetRelease(379893);
            Assert.Equal("4.5.2", DotNETFramework.GetInstalledVersion());
        }

        [Fact]
        public void MeetsVersionComparesWithTheInstalledVersion()
        {
            SetRelease(394254);

            // These three results show that "or later" text is accepted as a requirement and that
            // a requirement newer than the installed version fails.
            Assert.True(DotNETFramework.MeetsVersion("4.5"));
            Assert.True(DotNETFramework.MeetsVersion("4.6.1 or later"));
            Assert.False(DotNETFramework.MeetsVersion("4.6.2"));
            // Version text that maps to no known version throws instead of returning false.
            Assert.Throws<DotNETVersionException>(() => DotNETFramework.MeetsVersion("4.x"));
        }
    }
}
