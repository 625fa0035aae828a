/*
 * Looks up the first installed program whose display name contains "MapPoint" and reads its value
 * map, install folder and major version; nothing is printed or returned.
 */
using System.Collections.Generic;
using Core.Utils.InstalledPrograms;

namespace Core.Utils.InstalledPrograms
{
    class Program
    {
        static void Main(string[] args)
        {
            InstalledPrograms ip = Core.Utils.InstalledPrograms.InstalledPrograms.Instance();

            List<string> searchResults = ip.Search("MapPoint");

            if (searchResults.Count > 0)
            {
                var kp = ip.KeyValuePairs(searchResults[0]);
                var installDir = ip.InstallDir(searchResults[0]);
                var versionMajor = ip.VersionMajor(searchResults[0]);
            }
        }
    }
}
