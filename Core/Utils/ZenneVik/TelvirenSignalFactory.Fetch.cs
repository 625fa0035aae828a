using System.Collections.Generic;
using Core.Utils.Types;

namespace Core.Utils.ZenneVik
{
    public static partial class TelvirenSignalFactory
    {
        /// <summary>
        /// Reads the GPS object behind each index entry. An entry whose object cannot be read or
        /// is not a T is left out.
        /// </summary>
        private static List<T> Fetch<T>(List<SerializebleIndexEntry> headers, FileReader reader) where T : SerializebleGPS
        {
            var data = new List<T>();
            foreach (var entry in headers)
            {
                var item = reader.GetNextGPSFromStream(entry) as T;
                if (item != null)
                    data.Add(item);
            }
            return data;
        }
    }
}
