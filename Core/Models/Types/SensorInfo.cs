/*
 * Describes a sensor that serializes as XML attributes, and compares sensors by value, including
 * the linked size object.
 */
using System;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    public class SensorInfo
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public string Manufacturer { get; set; }
        [XmlAttribute]
        public string SensorSizeInfoName { get; set; }
        /// <summary>
        /// Not written to XML: only SensorSizeInfoName is stored, so after deserialization this
        /// stays null until assigned.
        /// </summary>
        [XmlIgnore]
        public SensorSizeInfo SensorSizeInfo { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            SensorInfo p = obj as SensorInfo;
            if ((Object)p == null)
            {
                return false;
            }

            // Object.Equals treats two null sizes as equal and one null as unequal, and otherwise
            // calls SensorSizeInfo.Equals.
            return (p.Name == Name) && (p.Manufacturer == Manufacturer) && (p.SensorSizeInfoName == SensorSizeInfoName) && Object.Equals(p.SensorSizeInfo, SensorSizeInfo);
        }

        public override int GetHashCode() // necessari per a que VS no faci "warnings"
        {
            return base.GetHashCode();
        }
    }
}
