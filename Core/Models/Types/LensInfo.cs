/*
 * Holds lens settings that serialize as XML attributes, and compares lenses by value over the
 * name, focal length and both distortion coefficients.
 */
using System;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    public class LensInfo
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public double FocalLength { get; set; }
        [XmlAttribute]
        public double Distortion_K1 { get; set; }
        [XmlAttribute]
        public double Distortion_K2 { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            LensInfo p = obj as LensInfo;
            // The cast to Object makes this a reference null check; it is null when obj is not a
            // LensInfo.
            if ((Object)p == null)
            {
                return false;
            }

            // The doubles are compared exactly, so 35.0 and 35.0000001 count as different lenses.
            return (p.Name == Name) && (p.FocalLength == FocalLength) && (p.Distortion_K1 == Distortion_K1) && (p.Distortion_K2 == Distortion_K2);
        }

        public override int GetHashCode() // necessari per a que VS no faci "warnings"
        {
            return base.GetHashCode();
        }
    }
}
