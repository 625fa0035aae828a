/*
 * A Frame whose extra attribute is an unsigned frame number. It clones by copying the shared frame
 * values into a fresh instance, and it compares frames by position, heading and that number.
 * ReadFromXMLFile loads an array of these frames from XML and returns them typed as the base
 * Frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;


using NetTopologySuite.Features;
using Core.Utils;
using NetTopologySuite.Geometries;

namespace Core.Utils.Types
{
    [Serializable]
    public class LadybugFrame : Frame
    {
        private const string FIELD_FRAMEREFERENCE = "framereference";

        /// <summary>
        /// The base constructor still runs, seeding all attributes, including frame reference 0u
        /// through AddAttributes.
        /// </summary>
        public LadybugFrame()
        {
        }

        [XmlAttribute]
        public uint FrameNr
        {
            get
            {
                // Accepts a boxed uint or a string to parse; a boxed value of any other type makes
                // the string cast throw.
                var val = this.Feature.Attributes[FIELD_FRAMEREFERENCE];
                if (val.GetType() == typeof(uint))
                    return (uint)val;
                return uint.Parse((string)val);
            }
            set { this.Feature.Attributes[FIELD_FRAMEREFERENCE] = value; }
        }
        
        public override object Clone()
        {
            // CopyFrameValues returns its target, so the cast yields the new instance.
            var cloned = CopyFrameValues(this, new LadybugFrame()) as LadybugFrame;
            cloned.FrameNr = FrameNr;
            return cloned;
        }

        public override bool Equals(object obj)
        {
            LadybugFrame frame = obj as LadybugFrame;
            if (frame == null) return false;

            return
                frame.Altitude.Equals(this.Altitude) &&
                frame.FrameNr == this.FrameNr &&
                frame.Latitude.Equals(this.Latitude) &&
                frame.Longitude.Equals(this.Longitude) &&
                frame.Heading.Equals(this.Heading);
        }

        public override int GetHashCode()
        {
            long val = (long)this.Altitude.GetHashCode() + (long)this.FrameNr.GetHashCode() + this.Latitude.GetHashCode() + this.Longitude.GetHashCode() + this.Heading.GetHashCode();
            return val.GetHashCode();
        }

        public static List<Frame> ReadFromXMLFile(String xmlFileName)
        {
            // FileMode.Open throws if the file does not exist.
            using (FileStream stream = new FileStream(xmlFileName, FileMode.Open))
            {
                XmlSerializer xmls = new XmlSerializer(typeof(LadybugFrame[]));
                // XmlSerializer creates each frame with the default constructor and then sets its
                // XmlAttribute properties, which write into that frame's Feature.
                List<LadybugFrame> res = new List<LadybugFrame>(xmls.Deserialize(stream) as LadybugFrame[]);
                return res.Cast<Frame>().ToList();
            }
        }

        protected override void AddAttributes(AttributesTable attribs)
        {
            attribs.AddAttribute(FIELD_FRAMEREFERENCE, 0u);
        }
    }
}
