using System.IO;
using System.Linq;

namespace Core.Controllers.AlsaLia
{
    /// <summary>
    /// Tells the user why a recording folder could not be opened.
    /// </summary>
    public static class InspectOpeningFailure
    {
        /// <summary>
        /// Looks at the folder for the files a recording needs and names what is missing.
        /// </summary>
        public static string Inspect(DirectoryInfo folder)
        {
            if (!folder.Exists)
                return "The recording folder " + folder.FullName + " does not exist.";

            FileInfo[] files = folder.GetFiles();
            if (files.Length == 0)
                return "The recording folder " + folder.FullName + " is empty.";

            bool hasIndex = files.Any(f => f.Name.Equals("index.hrs", System.StringComparison.OrdinalIgnoreCase));
            bool hasIdx = files.Any(f => f.Extension.Equals(".idx", System.StringComparison.OrdinalIgnoreCase));
            bool hasDat = files.Any(f => f.Extension.Equals(".dat", System.StringComparison.OrdinalIgnoreCase));
            if (!hasIndex && !(hasIdx && hasDat))
                return "The folder " + folder.FullName + " holds no recording: it has no index.hrs and no .idx with its .dat file.";

            return "The recording in " + folder.FullName + " could not be opened; its files may be damaged or in use.";
        }
    }
}
