using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace SolleVo.Utility
{
    public static class FileSystem
    {
        /// <summary>
        /// Checks for file lock to see if its open
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public static bool IsFileOpen(String sFile)
        {
            bool bResult = true;

            if (!File.Exists(sFile))
                return false;

            try
            {
                using (FileStream stream = File.Open(sFile, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    stream.Close();
                    bResult = false;
                }
            }
            catch
            {
                bResult = true;
            }

            return bResult;
        }

        /// <summary>
        /// Will return the full path given even if it is defined using working directory shortcuts
        /// </summary>
        /// <param name="sPath"></param>
        /// <param name="sWorkingDir"></param>
        /// <returns></returns>
        public static String FullPath(String sPath, String sWorkingDir)
        {
            Regex rAbsolutePathFilter = new Regex(@"^([a-zA-Z]:\\)|(^\\\\([a-z]|[A-Z]|[0-9]|[\s]|[:])+\\([a-z]|[A-Z]|[0-9]))");

            if (!rAbsolutePathFilter.Match(sPath).Success)
            {
                if (sWorkingDir == null || sWorkingDir == "" || sWorkingDir == "." || sWorkingDir == ".\\")
                    sWorkingDir = System.IO.Directory.GetCurrentDirectory();

                sPath = System.IO.Path.Combine(sWorkingDir, sPath);
            }

            //This regex is designed to condense ..\ back command within a path string to get the real path
            //Thu May 15 2014 it works nearing perfectly but do not use it for ..\ at the beginning.
            Regex rBackDirFilter = new Regex(
                @"(\\([^\\/:\*\?\|<>])+\\[\.][\.]\\)"
                );

            while (rBackDirFilter.Match(sPath, 0).Success)
            {
                sPath = rBackDirFilter.Replace(sPath, @"\", 1);
            }

            sPath = sPath.Replace(@".\", "");

            return sPath;
        }

        /// <summary>
        /// Will copy directory and all subdirectories and files.
        /// </summary>
        /// <param name="sSourcePath"></param>
        /// <param name="sDestPath"></param>
        /// <returns></returns>
        public static bool CopyDirectory(String sSourcePath, String sDestPath)
        {
            bool bResult = true;

            try
            {
                //If destination does not end in directory separator add one to it
                if (!sDestPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    sDestPath = sDestPath + Path.DirectorySeparatorChar;

                if (!Directory.Exists(sDestPath))                
                    Directory.CreateDirectory(sDestPath);                

                // Get the file or directory.  
                foreach (String sItem in Directory.GetFileSystemEntries(sSourcePath))
                {
                    //Call recursively if this is a directory
                    if (Directory.Exists(sItem))
                    {
                        if (!CopyDirectory(sItem, sDestPath + Path.GetFileName(sItem)))
                            return false;
                    }
                    else
                    {
                        //If it exist already and read only then remove it so we can replace file
                        if (File.Exists(sDestPath + Path.GetFileName(sItem))
                                && (File.GetAttributes(sDestPath + Path.GetFileName(sItem))
                                & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            File.SetAttributes(sDestPath + Path.GetFileName(sItem), FileAttributes.Normal);

                        File.Copy(sItem, sDestPath + Path.GetFileName(sItem), true);

                        if ((File.GetAttributes(sItem) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            File.SetAttributes(sItem, FileAttributes.Normal);
                    }
                }
            }
            catch (Exception e)
            {
                bResult = false;
                throw e;
            }

            return bResult;
        }

        /// <summary>
        /// Will move directory including the directory, subdirectories, and all files
        /// </summary>
        /// <param name="sSourcePath"></param>
        /// <param name="sDestPath"></param>
        /// <returns></returns>
        public static bool MoveDirectory(String sSourcePath, String sDestPath)
        {
            bool bResult = true;

            try
            {
                if (CopyDirectory(sSourcePath, sDestPath))
                {
                    Directory.Delete(sSourcePath, true);
                }
                else
                    bResult = false;
            }
            catch (Exception e)
            {
                bResult = false;
                throw e;
            }

            return bResult;
        }

        /// <summary>
        /// Returns true if the file given has a lock file in the directory, false otherwise
        /// </summary>
        /// <param name="sFile">The path to the file</param>
        /// <returns></returns>
        public static bool FileHasLockFile(String sFile)
        {
            return FileHasLockFile(sFile, false);
        }

        /// <summary>
        /// Returns true if the file given has a lock file in the directory, false otherwise
        /// </summary>
        /// <param name="sFile">The path to the file</param>
        /// <param name="bFilepathContainsLockExtension">Pass true if path contains lock extension already</param>
        /// <returns></returns>
        public static bool FileHasLockFile(String sFile, bool bFilepathContainsLockExtension)
        {
            if (!bFilepathContainsLockExtension)
                sFile = sFile + ".lock";

            return File.Exists(sFile);
        }

        /// <summary>
        /// Deletes the lock file to the path given.  Returns true if successful false otherwise.
        /// </summary>
        /// <param name="sFile">The path to the file</param>
        /// <returns></returns>
        public static bool DeleteLockFile(String sFile)
        {
            return DeleteLockFile(sFile, false);
        }

        /// <summary>
        /// Deletes the lock file to the path given.  Returns true if successful false otherwise.
        /// </summary>
        /// <param name="sFile">The path to the file</param>
        /// <param name="bFilepathContainsLockExtension">Pass true if path contains the lock extension already</param>
        /// <returns></returns>
        public static bool DeleteLockFile(String sFile, bool bFilepathContainsLockExtension)
        {            
            if (!bFilepathContainsLockExtension)
                sFile += ".lock";

            if (FileHasLockFile(sFile, true) && !IsFileOpen(sFile))
            {
                File.Delete(sFile);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Creates a lock file for the path given.   Returns true if file created, false if the file already 
        /// has a lock file or exist and is in use by another program
        /// </summary>
        /// <param name="sFile">The file where the lock file will go</param>
        /// <param name="sMessage">The message to put in the lock file</param>
        /// <returns></returns>
        public static bool CreateLockFile(String sFile, String sMessage)
        {
            return CreateLockFile(sFile, false, sMessage);
        }

        /// <summary>
        /// Creates a lock file for the path given.   Returns true if file created, false if the file already 
        /// has a lock file or exist and is in use by another program
        /// </summary>
        /// <param name="sFile">The file where the lock file will go</param>
        /// <param name="bFilepathContainsLockExtension">If true the sFile path contains the lock extenion already</param>
        /// <param name="sMessage">The message to put in the lock file</param>
        /// <returns></returns>
        public static bool CreateLockFile(String sFile, bool bFilepathContainsLockExtension, String sMessage)
        {
            return CreateLockFile(sFile, bFilepathContainsLockExtension, sMessage, -1);
        }

        /// <summary>
        /// Creates a lock file for the path given.   Returns true if file created, false if the file already 
        /// has a lock file or exist and is in use by another program
        /// </summary>
        /// <param name="sFile">The file where the lock file will go</param>
        /// <param name="bFilepathContainsLockExtension">If true the sFile path contains the lock extenion already</param>
        /// <param name="sMessage">The message to put in the lock file</param>
        /// <param name="iValidateMilliseconds">The number of milliseconds in time to sleep, write the lock file, pause, then read it back to validate it's ok</param>
        /// <returns></returns>
        public static bool CreateLockFile(String sFile, bool bFilepathContainsLockExtension, String sMessage, int iValidateMilliseconds)
        {
            bool bResult = false;

            if (!bFilepathContainsLockExtension)
                sFile = sFile + ".lock";

            if (!FileHasLockFile(sFile, true))
            {
                if (!IsFileOpen(sFile))
                {
                    try
                    {
                        using (StreamWriter sw = new StreamWriter(sFile))
                        {
                            sw.Write(sMessage);
                            sw.Flush();
                            sw.Close();
                        }

                        if (iValidateMilliseconds > 0)
                        {
                            Thread.Sleep(iValidateMilliseconds);

                            if (!FileHasLockFile(sFile, true))
                                return false;

                            if (ReadLockFile(sFile, true) != sMessage)
                                return false;

                            bResult = true;
                        }
                        else
                            bResult = true;
                    }
                    catch (IOException e)
                    {
                        if (e.Message.ToLower().Contains(sFile.ToLower()) && e.Message.ToLower().Contains("because it is being used by another process"))
                        {
                            bResult = false;
                        }
                        else if (e.Message.ToLower().Contains("the directory name is invalid"))
                        {
                            bResult = false;
                        }

                        bResult = false;
                    }

                    return bResult;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the specified lock file for a path given and returns its content.  Returns null if lock file doesn't exist or
        /// file doesn't exist
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public static string ReadLockFile(String sFile)
        {
            return ReadLockFile(sFile, false);
        }

        /// <summary>
        /// Reads the specified lock file for a path given and returns its content.  Returns null if lock file doesn't exist or
        /// file doesn't exist
        /// </summary>
        /// <param name="sFile"></param>
        /// <param name="bFilepathContainsLockExtension"></param>
        /// <returns></returns>
        public static string ReadLockFile(String sFile, bool bFilepathContainsLockExtension)
        {
            String sContents = null;

            if (!bFilepathContainsLockExtension)
                sFile = sFile + ".lock";

            if (FileHasLockFile(sFile, true) && !IsFileOpen(sFile))
            {
                using (StreamReader reader = new StreamReader(sFile))
                {
                    sContents = reader.ReadToEnd();
                    reader.Close();
                }
            }

            return sContents;
        }

        /// <summary>
        /// Returns the lock file age if the given file has a lock file in seconds, the result will be negative 1 if error (most like no lock file),
        /// otherwise the age in seconds.
        /// </summary>
        /// <param name="sFile"></param>
        /// <returns></returns>
        public static double GetLockFileAge(String sFile)
        {
            return GetLockFileAge(sFile, false);
        }

        /// <summary>
        /// Returns the lock file age if the given file has a lock file in seconds, the result will be negative 1 if error (most like no lock file),
        /// otherwise the age in seconds.
        /// </summary>
        /// <param name="sFile"></param>
        /// <param name="bFilepathContainsLockExtension"></param>
        /// <returns></returns>
        public static double GetLockFileAge(String sFile, bool bFilepathContainsLockExtension)
        {
            double dResult = -1;

            if (!bFilepathContainsLockExtension)
                sFile = sFile + ".lock";

            if (FileHasLockFile(sFile, true) && !IsFileOpen(sFile))
            {
                return DateTime.Now.Subtract(File.GetLastWriteTime(sFile)).TotalSeconds;
            }

            return dResult;
        }

        public static string[] GetFileListFIFO(string directoryPath, String searchPattern, bool unlockedOnly)
        {
            String[] sResult = null;

            if (Directory.Exists(directoryPath))
            {
                SortedList<Tuple<DateTime, string>, string> sortedUnlocked = new SortedList<Tuple<DateTime, string>, string>();

                foreach (string sFile in Directory.EnumerateFiles(directoryPath, searchPattern))
                {
                    string sPath = Path.Combine(directoryPath, Path.GetFileName(sFile));
                    try
                    {
                        if (unlockedOnly)
                        {
                            if (File.Exists(sPath) && !FileHasLockFile(sPath))
                            {
                                DateTime dtUpdated = File.GetLastWriteTime(sPath);
                                sortedUnlocked.Add(Tuple.Create(dtUpdated, sPath), sPath);
                            }
                        }
                        else
                        {
                            if (File.Exists(sPath))
                            {
                                DateTime dtUpdated = File.GetLastWriteTime(sPath);
                                sortedUnlocked.Add(Tuple.Create(dtUpdated, sPath), sPath);
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                if (sortedUnlocked.Count > 0)
                {
                    sResult = new string[sortedUnlocked.Count];
                    sortedUnlocked.Values.CopyTo(sResult, 0);
                }
            }

            return sResult;
        }
    }
}
