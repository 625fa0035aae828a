/*
 * Holds a named sensor size in XML attributes, and compares sizes by value over name, width and
 * height.
 */
using System;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    public class SensorSizeInfo
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public double Width { get; set; }
        [XmlAttribute]
        public double Height { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The as cast yields null for any other type, so a non-size object compares unequal.
            SensorSizeInfo p = obj as SensorSizeInfo;
            if ((Object)p == null)
            {
                return false;
            }

            // Width and height are compared exactly, with no tolerance for rounding.
            return (p.Name == Name) && (p.Width == Width) && (p.Height == Height);
        }

        public override int GetHashCode() // necessari per a que VS no faci "warnings"
        {
            return base.GetHashCode();
        }
    }
}
