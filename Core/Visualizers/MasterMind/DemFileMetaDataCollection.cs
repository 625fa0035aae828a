/*
 * Keeps the tile metadata list and finds the tile whose box holds a point, using a one-entry
 * cache, plus the BoundingBox type used for containment tests and for the union of several boxes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Visualizers.MasterMind
{
    public class DemFileMetaDataCollection
    {
        public List<DemFileMetaData> Items { get; set; }
        private DemFileMetaData lastFound;
        public DemFileMetaData FindMetaData(decimal lat, decimal lon)
        {
            // Repeated queries inside the same tile skip the linear scan; when boxes overlap, the
            // cached tile wins over earlier items.
            if (lastFound != null && lastFound.BoundingBox.Contains(lat, lon))
            {
                return lastFound;
            }

            // A miss stores null, so the next call scans again.
            lastFound = Items.FirstOrDefault(i => i.BoundingBox.Contains(lat, lon));
            return lastFound;
        }
    }

    public class BoundingBox
    {
        public decimal East { get; set; }
        public decimal West { get; set; }
        public decimal North { get; set; }
        public decimal South { get; set; }
        public bool Contains(decimal lat, decimal lon)
        {
            // Edges count as inside; the longitude test assumes West is not greater than East.
            return lat >= South && lat <= North && lon >= West && lon <=  East;
        }

        internal static BoundingBox Calculate(List<BoundingBox> list)
        {
            // The list must be non-empty; list[0] throws otherwise.
            decimal east = list[0].East;
            decimal north = list[0].North;
            decimal west = list[0].West;
            decimal south = list[0].South;

            for (int i = 1; i < list.Count; i++)
            {
                east = System.Math.Max(east, list[i].East);
                north = System.Math.Max(north, list[i].North);
                west = System.Math.Min(west, list[i].West);
                south = System.Math.Min(south, list[i].South);
            }

            return new BoundingBox() { East = east, North = north, West = west, South = south };
        }
    }

    public class DemFileMetaData
    {
        public string FileName { get; set; }
        public BoundingBox BoundingBox { get; set; }
    }

}
