using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.IO;

namespace Telviren.SystemInfo.SystemAccess
{
    public static class DirectoryAnalyzer
    {
        /// <summary>
        /// Checks if a directory is readable/ writeable and returns true if it is
        /// </summary>
        /// <param name="di">Is a DirectoryInfo object that should be checked</param>
        /// <returns>Whether the directory is readable AND writeable</returns>
        public static bool IsReadWriteAble(DirectoryInfo di)
        {
            // The read check runs first. Because of the short-circuiting &&, an exception thrown
            // there means the write check never runs.
            return IsReadable(di) && IsWritable(di);
        }

        /// <summary>
        /// Checks if a directory is readable and returns true if it is
        /// </summary>
        /// <param name="di">Is a DirectoryInfo object that should be checked</param>
        /// <returns>Whether the directory is readable</returns>
        public static bool IsReadable(DirectoryInfo di)
        {
            // A null di throws a NullReferenceException here, before any permission is built.
            string path = di.FullName;
            // Constructing the permission validates the path. A malformed path makes the
            // constructor throw, and that exception reaches the caller. A path it accepts yields
            // true unless listing the directory is refused.
            new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Read, path);
            try
            {
                using (var entries = Directory.EnumerateFileSystemEntries(path).GetEnumerator())
                {
                    entries.MoveNext();
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a directory is writeable and returns true if it is
        /// </summary>
        /// <param name="di">Is a DirectoryInfo object that should be checked</param>
        /// <returns>Whether the directory is writeable</returns>
        public static bool IsWritable(DirectoryInfo di)
        {
            string path = di.FullName;
            // This validates the path like the read check, then tries to create a temporary file
            // in the directory.
            new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, path);
            try
            {
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Currently not working as expected.
        /// Checks if a directory has full access and returns true if it has
        /// </summary>
        /// <param name="di">Is a DirectoryInfo object that should be checked</param>
        /// <returns>Whether the directory has full access</returns>
        public static bool HasFullAccess(DirectoryInfo di)
        {
            // This returns true for every input, including null, and never touches the path.
            return true;
        }

        /// <summary>
        /// Checks if a file has full access and returns true if it has
        /// </summary>
        /// <param name="fi">Is a FileInfo object that should be checked</param>
        /// <returns>Whether the file has full access</returns>
        public static bool HasFullAccess(FileInfo fi)
        {
            // A null fi throws here. An ill-formed path throws from the constructor; otherwise the
            // file is opened for reading and writing, as the directory checks above try theirs.
            new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.AllAccess, fi.FullName);
            try
            {
                using (fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            return true;
        }
    }
}
