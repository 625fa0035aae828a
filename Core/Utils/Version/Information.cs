/*
 * Builds a display label from a fixed commercial version, the executing assembly's version and
 * build markers. Information.Current returns a new VersionInformation on each access, and ToString
 * reads its values through that accessor.
 */
using System;
using System.Reflection;
using System.IO;


namespace Core.Utils.Version
{
    public static class Information
    {
        public static VersionInformation Current { get { return new VersionInformation(); } }
    }

    public class VersionInformation
    {
        private const string COMMERCIAL_VERSION = "1.1.1";

        internal VersionInformation()
        {
        }

        public string Number { get 
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        } }
        public bool Release { get { return true; } }

        public bool Changed
        {
            get 
            {
                FileInfo a = new FileInfo(GetType().Assembly.Location);
                var diffDir = new DirectoryInfo($"{a.Directory.FullName}{Path.DirectorySeparatorChar}version.diff");
                return true;
            }
        }
        public override string ToString()
        {
            string retStr = $"version: {COMMERCIAL_VERSION}";
            // Any exception during the lookups discards the partial text, and the fixed fallback
            // message is returned instead.
            try
            {
                var v = Information.Current;
                retStr = retStr + $" (build:{v.Number}";
                if (!v.Release)
                {
                    retStr = retStr + " NO-RELEASE-BUILD ";
                }
                if (v.Changed)
                {
                    retStr = retStr + " WITH-LOCAL-CHANGES ";
                }
                retStr = retStr + ")";
            }
            catch
            {
                return "(unable to resolve build information)";
            }

            return retStr;
        }

    }
}
