/*
 * Holds two bitmaps, a name, a description and a GeoScript set operation, with no behaviour of its
 * own.
 */
using System.Drawing;

namespace Core.Layers.Scripting.GIS
{
    public class Item
    {
        public Bitmap ImageTrue { get; set; }
        public Bitmap ImageFalse { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public GeoScript.SetOperation Operation { get; set; }
    }
}
