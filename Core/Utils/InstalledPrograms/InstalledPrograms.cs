/*
 * Reads the uninstall entries under HKEY_LOCAL_MACHINE once, during construction, and keeps each
 * entry's values as strings grouped by display name. Search finds display names by substring, and
 * the names it returns are the exact keys that InstallDir, VersionMajor and KeyValuePairs expect.
 * Later registry changes are not seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace Core.Utils.InstalledPrograms
{
    public class InstalledPrograms
    {
        /// <summary>
        /// Maps a display name to that program's registry value names and their string forms, e.g.
        /// "InstallLocation" to a folder path.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _software = null;

        private string SoftwareKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// Built when the type initializes, which reads the registry; Instance() returns the
        /// separate instance field instead.
        /// </summary>
        private static readonly InstalledPrograms _instance = new InstalledPrograms();

        private static InstalledPrograms instance;
        private InstalledPrograms()
        {
            _software = new Dictionary<string, Dictionary<string, string>>();
            ReadRegistry();
        }
        public static InstalledPrograms Instance()
        {
            lock (typeof(InstalledPrograms))
            {
                if (instance == null)
                {
                    instance = new InstalledPrograms();
                }

                return instance;
            }
        }
        /// <summary>
        /// Case-sensitive substring match; an empty key matches every name, and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public List<string> Search(string key)
        {
            var query =
                from entry in _software
                where entry.Key.IndexOf(key) >= 0
                select entry.Key;

            return query.ToList();
        }

        /// <summary>
        /// Returns null when either the display name or its InstallLocation value is absent.
        /// </summary>
        public string InstallDir(string key)
        {
            if (_software.ContainsKey(key)
                && _software[key].ContainsKey("InstallLocation"))
            {
                return _software[key]["InstallLocation"];
            }

            return null;
        }

        public string VersionMajor(string key)
        {
            if (_software.ContainsKey(key)
                && _software[key].ContainsKey("VersionMajor"))
            {
                return _software[key]["VersionMajor"];
            }

            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown name and returns the stored dictionary
        /// itself, so edits to it change later lookups.
        /// </summary>
        public Dictionary<string, string> KeyValuePairs(string key)
        {
            return _software[key];
        }

        private void ReadRegistry()
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(SoftwareKey))
            {
                // A registry without the uninstall key lists no installed programs.
                if (rk == null)
                    return;
                foreach (string skName in rk.GetSubKeyNames())
                {
                    using (RegistryKey sk = rk.OpenSubKey(skName))
                    {
                        // Any exception, such as a non-string DisplayName giving a null key, skips
                        // the rest of this subkey; values already added stay.
                        try
                        {
                            if (sk.GetValue("DisplayName") != null)
                            {
                                // Subkeys sharing a display name merge into one entry.
                                if (!_software.ContainsKey(sk.GetValue("DisplayName") as string))
                                {
                                    _software.Add(sk.GetValue("DisplayName") as string, new Dictionary<string, string>());
                                }

                                var skValues = _software[sk.GetValue("DisplayName") as string];

                                foreach (string skValueName in sk.GetValueNames())
                                {
                                    // When a value name repeats, the first subkey read wins.
                                    if (!skValues.ContainsKey(skValueName))
                                    {
                                        // Non-string data is kept as its ToString text, so a DWORD
                                        // 10 becomes "10".
                                        skValues.Add(skValueName, sk.GetValue(skValueName).ToString());
                                    }
                                }
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
