/*
 * Reads the program assembly's version once, at construction, and exposes it as a string.
 */
using ObneNex.Interfaces;

namespace ObneNex
{
    class VersionProvider : IVersionProvider
    {
        public string Version { get; private set; }

        public VersionProvider() 
        { 
            Version = typeof(Program).Assembly.GetName().Version.ToString(); 
        }
    }
}
