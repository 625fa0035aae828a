using System.IO;

namespace Core.Controllers.AlsaLia.Configuration
{
    /// <summary>
    /// Finds the configuration files (the workflow definitions) that ship in the config folder
    /// beside the program's libraries.
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// The folder, below the program's folder, that holds the configuration files.
        /// </summary>
        public const string ConfigurationFolder = "config";

        /// <summary>
        /// The full path of the named configuration file; whether it exists is left to the caller.
        /// </summary>
        public static string GetAbsoluteConfigurationPath(string fileName)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(ConfigurationHelper).Assembly.Location), ConfigurationFolder, fileName);
        }
    }
}
