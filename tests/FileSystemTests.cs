/*
 * File-system tests that each run in a fresh temporary directory made in the constructor and
 * deleted recursively in Dispose. They check open-file detection, path condensing, copying and
 * moving trees, the lock-file lifecycle and oldest-first file listing. WriteFile creates any
 * parent folders, so tests can name nested files such as "src/sub/b.txt". Because xUnit creates
 * one instance for each test, no files are shared between tests.
 */
using System;
using System.IO;
using Xunit;

namespace SolleVo.Utility.Tests
{
    public class FileSystemTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form keeps repeated or parallel runs from sharing a directory.
        /// </summary>
        private readonly string sTempDir = Path.Combine(Path.GetTempPath(), "SolleVo.Utility.Tests." + Guid.NewGuid().ToString("N"));

        public FileSystemTests()
        {
            Directory.CreateDirectory(sTempDir);
        }

        public void Dispose()
        {
            Directory.Delete(sTempDir, true);
        }

        private string WriteFile(string sName, string sText)
        {
            string sFile = Path.Combine(sTempDir, sName);
            // Parent folders are created first so nested relative names work without any setup.
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            File.WriteAllText(sFile, sText);
            return sFile;
        }

        [Fact]
        public void IsFileOpenWhileAStreamHoldsIt()
        {
            string sFile = WriteFile("open.txt", "x");

            // FileShare.None denies every other open while the stream lives, so IsFileOpen should
            // report the file as busy.
            using (FileStream stream = File.Open(sFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.True(FileSystem.IsFileOpen(sFile));
            }
            // Once the stream is disposed the file is free again, and a missing file counts as not
            // open.
            Assert.False(FileSystem.IsFileOpen(sFile));
            Assert.False(FileSystem.IsFileOpen(Path.Combine(sTempDir, "missing.txt")));
        }

        [Fact]
        public void FullPathCondensesBackSegments()
        {
            // ".." removes the preceding "b" segment and "." is dropped; the second argument is
            // null here.
            Assert.Equal(@"C:\a\c\d.txt", FileSystem.FullPath(@"C:\a\b\..\c\.\d.txt", null));
        }

        [Fact]
        public void CopyDirectoryCopiesTheTreeOverReadOnlyTargets()
        {
            WriteFile(@"src/a.txt", "new a");
            WriteFile(@"src/sub/b.txt", "b");
            string sTarget = WriteFile(@"dst/a.txt", "old a");
            // The read-only flag on the existing target makes CopyDirectory overwrite a protected
            // file; the later read shows the new text arrived.
            File.SetAttributes(sTarget, FileAttributes.ReadOnly);

            Assert.True(FileSystem.CopyDirectory(Path.Combine(sTempDir, "src"), Path.Combine(sTempDir, "dst")));

            Assert.Equal("new a", File.ReadAllText(sTarget));
            Assert.Equal("b", File.ReadAllText(Path.Combine(sTempDir, "dst", "sub", "b.txt")));
        }

        [Fact]
        public void MoveDirectoryMovesTheTree()
        {
            WriteFile(@"src/sub/b.txt", "b");

            Assert.True(FileSystem.MoveDirectory(Path.Combine(sTempDir, "src"), Path.Combine(sTempDir, "dst")));

            Assert.Equal("b", File.ReadAllText(Path.Combine(sTempDir, "dst", "sub", "b.txt")));
            // A move must leave no source directory behind.
            Assert.False(Directory.Exists(Path.Combine(sTempDir, "src")));
        }

        [Fact]
        public void LockFileLifecycle()
        {
            string sFile = WriteFile("data.txt", "x");

            Assert.True(FileSystem.CreateLockFile(sFile, "held by test"));
            // A second create fails while the lock exists and leaves the first text in place, as
            // the next read shows.
            Assert.False(FileSystem.CreateLockFile(sFile, "second"));
            Assert.True(FileSystem.FileHasLockFile(sFile));
            Assert.Equal("held by test", FileSystem.ReadLockFile(sFile));
            Assert.True(FileSystem.GetLockFileAge(sFile) >= 0);
            Assert.True(FileSystem.DeleteLockFile(sFile));

            Assert.False(FileSystem.FileHasLockFile(sFile));
            // Without a lock file the age is -1 and ReadLockFile returns null, not an empty
            // string.
            Assert.Equal(-1, FileSystem.GetLockFileAge(sFile));
            Assert.Null(FileSystem.ReadLockFile(sFile));

            // The longer overload also creates a lock whose text can be read back.
            Assert.True(FileSystem.CreateLockFile(sFile, false, "validated", 50));
            Assert.Equal("validated", FileSystem.ReadLockFile(sFile));
        }

        [Fact]
        public void GetFileListFIFOListsOldestFirst()
        {
            string sNew = WriteFile(@"queue/new.txt", "n");
            string sOld = WriteFile(@"queue/old.txt", "o");
            string sMid = WriteFile(@"queue/mid.txt", "m");
            // Explicit times are needed because files written a moment apart could share a
            // timestamp.
            File.SetLastWriteTime(sOld, DateTime.Now.AddMinutes(-10));
            File.SetLastWriteTime(sMid, DateTime.Now.AddMinutes(-5));
            string sQueue = Path.Combine(sTempDir, "queue");

            // The order follows write time, oldest first, not the order the files were created.
            Assert.Equal(new[] { sOld, sMid, sNew }, FileSystem.GetFileListFIFO(sQueue, "*.txt", false));

            DateTime dtSame = DateTime.Now.AddMinutes(-1);
            File.SetLastWriteTime(sMid, dtSame);
            File.SetLastWriteTime(sNew, dtSame);
            // With mid and new given the same time they still come back mid before new, which here
            // matches name order.
            Assert.Equal(new[] { sOld, sMid, sNew }, FileSystem.GetFileListFIFO(sQueue, "*.txt", false));

            FileSystem.CreateLockFile(sMid, "busy");
            // With the last argument true, files that have a lock file are left out of the list.
            Assert.Equal(new[] { sOld, sNew }, FileSystem.GetFileListFIFO(sQueue, "*.txt", true));

            // A missing directory gives null rather than an empty array.
            Assert.Null(FileSystem.GetFileListFIFO(Path.Combine(sTempDir, "missing"), "*.txt", false));

            string sCurrentDir = Directory.GetCurrentDirectory();
            try
            {
                Directory.SetCurrentDirectory(sTempDir);
                // A relative directory yields paths relative to it, and mid is still left out
                // because its lock remains.
                Assert.Equal(new[] { Path.Combine("queue", "old.txt"), Path.Combine("queue", "new.txt") },
                    FileSystem.GetFileListFIFO("queue", "*.txt", true));
            }
            finally
            {
                // The current directory is process-wide, so it is restored even if the assertion
                // fails.
                Directory.SetCurrentDirectory(sCurrentDir);
            }
        }
    }
}
