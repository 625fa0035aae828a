/*
 * Keeps a frame's position and orientation inside a NetTopologySuite Feature. Latitude, longitude
 * and altitude live in its Point geometry, while roll, pitch, heading and travel date live in its
 * attributes table under fixed keys. The base default constructor seeds those attributes and lets
 * the subclass add its own through AddAttributes. It then wraps them in a Feature that has no
 * geometry, and the first coordinate setter creates the point. Display3DFrame adds an integer
 * frame number attribute and compares frames by position, heading and that number.
 * FrameEqualityComparer matches frames on latitude and longitude alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using System.Xml.Serialization;


namespace Core.Utils.Types
{
    [Serializable]
    public abstract class Frame : ICloneable
    {
        private const string FIELD_TRAVELDATE = "traveldate";
        private const string FIELD_PITCH = "pitch";
        private const string FIELD_ROLL = "roll";
        private const string FIELD_HEADING = "heading";

        public static Frame NullFrame;

        /// <summary>
        /// Excluded from XML so serialization goes through the typed properties below, which read
        /// and write this Feature.
        /// </summary>
        [XmlIgnore]
        public Feature Feature { get; set; }

        protected abstract void AddAttributes(AttributesTable attribs);
        public abstract override bool Equals(object obj);
        public abstract override int GetHashCode();
        public abstract object Clone();

        /// <summary>
        /// Heading starts as NaN, while pitch and roll start at zero. AddAttributes runs before the
        /// Feature exists, so subclasses only see the table. With a null geometry, Latitude,
        /// Longitude and Altitude read NaN until one of them is set.
        /// </summary>
        public Frame()
        {
            AttributesTable nAttributes = new AttributesTable();
            nAttributes.AddAttribute(FIELD_TRAVELDATE, DateTime.MinValue);
            nAttributes.AddAttribute(FIELD_PITCH, 0.0);
            nAttributes.AddAttribute(FIELD_ROLL, 0.0);
            nAttributes.AddAttribute(FIELD_HEADING, double.NaN);
            
            IGeometry nGeometry = null;
            this.AddAttributes(nAttributes);
            this.Feature = new Feature(nGeometry, nAttributes);
        }

        /// <summary>
        /// Adds no attributes, so the given feature must already hold every key the properties
        /// read, with matching value types, or their unboxing casts throw.
        /// </summary>
        public Frame(Feature feature)
        {
            this.Feature = feature;
        }

        [XmlIgnore]
        public Point Point
        {
            get
            {
                // Yields null when there is no geometry or it is not a Point.
                return this.Feature.Geometry as Point;
            }
            set
            {
                this.Feature.Geometry = value;
            }
        }

        [XmlAttribute("Roll")]
        public double Roll
        {
            // Unboxing cast, so the stored value must be a boxed double; the same holds for the
            // pitch, heading and travel date getters.
            get { return (double)Feature.Attributes[FIELD_ROLL]; }
            set { Feature.Attributes[FIELD_ROLL] = value; }
        }

        [XmlAttribute("Pitch")]
        public double Pitch
        {
            get { return (double)Feature.Attributes[FIELD_PITCH]; }
            set { Feature.Attributes[FIELD_PITCH] = value; }
        }

        [XmlAttribute("Heading")]
        public double Heading
        {
            get { return (double)Feature.Attributes[FIELD_HEADING]; }
            set { Feature.Attributes[FIELD_HEADING] = value; }
        }

        [XmlAttribute("TravelDate")]
        public DateTime TravelDate
        {
            get { return (DateTime)Feature.Attributes[FIELD_TRAVELDATE]; }
            set { Feature.Attributes[FIELD_TRAVELDATE] = value; }
        }

        [XmlAttribute("Latitude")]
        public double Latitude
        {
            get { return this.Feature.Geometry == null ? double.NaN : ((IPoint)this.Feature.Geometry).Y; }
            set
            {
                // The new point takes the other two coordinates from their getters, which read NaN
                // here. For example, setting Latitude to 52 first gives Point(NaN, 52, NaN) until
                // the other coordinates are set. SRID 4326 tags the point as WGS 84
                // longitude/latitude.
                if (this.Feature.Geometry == null)
                {
                    this.Feature.Geometry = new Point(this.Longitude, value, this.Altitude);
                    this.Feature.Geometry.SRID = 4326;
                }
                else { ((IPoint)this.Feature.Geometry).Y = value; }
            }
        }

        [XmlAttribute("Longitude")]
        public double Longitude
        {
            get { return this.Feature.Geometry == null ? double.NaN : ((IPoint)this.Feature.Geometry).X; }
            set
            {
                if (this.Feature.Geometry == null)
                {
                    this.Feature.Geometry = new global::NetTopologySuite.Geometries.Point(value, this.Latitude, this.Altitude);
                    this.Feature.Geometry.SRID = 4326;
                }
                else { ((IPoint)this.Feature.Geometry).X = value; }
            }
        }

        [XmlAttribute("Altitude")]
        public double Altitude
        {
            get { return this.Feature.Geometry == null ? double.NaN : ((IPoint)this.Feature.Geometry).Z; }
            set
            {
                if (this.Feature.Geometry == null)
                {
                    this.Feature.Geometry = new Point(this.Longitude, this.Latitude, value);
                    this.Feature.Geometry.SRID = 4326;
                } else {  ((IPoint)this.Feature.Geometry).Z = value; }
            }
        }

        /// <summary>
        /// Altitude goes first. On a target without geometry this creates Point(NaN, NaN, alt), and
        /// the next two lines then fill Y and X through the existing point. Returns into so callers
        /// can cast or chain it.
        /// </summary>
        protected Frame CopyFrameValues(Frame from, Frame into)
        {
            into.Altitude = from.Altitude;
            into.Latitude = from.Latitude;
            into.Longitude = from.Longitude;

            into.Pitch = from.Pitch;
            into.Roll = from.Roll;
            into.Heading = from.Heading;
            into.TravelDate = from.TravelDate;
            return into;
        }
    }

    [Serializable]
    public class Display3DFrame : Frame
    {
        private const string FIELD_FRAMEREFERENCE = "framereference";

        public Display3DFrame()
            : base()
        {
            this.FrameNr = -1;
        }

        /// <summary>
        /// Implicitly runs the parameterless base constructor, so the attributes, including the
        /// frame reference, exist before values are copied in.
        /// </summary>
        public Display3DFrame(Frame frame, int framenumber)
        {
            this.CopyFrameValues(frame, this);
            this.FrameNr = framenumber;
        }
        
        [XmlAttribute]
        public int FrameNr
        {
            get
            {
                // Accepts a boxed int or a string, which is parsed. A string can arrive when the
                // attribute came from elsewhere than the setter.
                var val = this.Feature.Attributes[FIELD_FRAMEREFERENCE];
                if (val.GetType() == typeof(int))
                    return (int)val;
                return int.Parse((string)val);
            }
            set { this.Feature.Attributes[FIELD_FRAMEREFERENCE] = value; }
        }

        public override object Clone()
        {
            return new Display3DFrame(this, this.FrameNr);
        }

        /// <summary>
        /// Pitch, roll and travel date are ignored. double.Equals treats NaN as equal to NaN, so
        /// two frames with unset heading still match.
        /// </summary>
        public override bool Equals(object obj)
        {
            Display3DFrame frame = obj as Display3DFrame;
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
            // Sums the hashes in a long to avoid int overflow, then hashes the sum. It uses the
            // same fields as Equals, so equal frames hash alike.
            long val = (long)this.Altitude.GetHashCode() + (long)this.FrameNr.GetHashCode() + this.Latitude.GetHashCode() + this.Longitude.GetHashCode() + this.Heading.GetHashCode();
            return val.GetHashCode();
        }
        /// <summary>
        /// Called from the base constructor, seeding the frame reference with -1.
        /// </summary>
        protected override void AddAttributes(AttributesTable attribs)
        {
            attribs.AddAttribute(FIELD_FRAMEREFERENCE, -1);
        }
    }
    /// <summary>
    /// Uses ==, so two frames without geometry, whose coordinates read NaN, never compare equal,
    /// while two null frames do.
    /// </summary>
    public class FrameEqualityComparer : IEqualityComparer<Frame>
    {
        public bool Equals(Frame x, Frame y)
        {
            if (x == null && y == null)
                return true;
            if (x != null && y != null &&
                x.Latitude == y.Latitude && x.Longitude == y.Longitude)
                return true;
            return false;
        }

        public int GetHashCode(Frame obj)
        {
            return base.GetHashCode();
        }
    }
}
