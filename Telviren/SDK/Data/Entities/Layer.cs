/*
 * In-memory data classes for layers. A Layer holds a name and a FeatureCollection, and each
 * FeatureEntity pairs a WktGeometry with an AttributeCollection of name and value pairs. Geometry
 * text is stored unparsed and turned into WKB only on request. The KML, camera pose path and
 * SpatiaLite readers fill layers through FeatureCollection.Add(wkt, srid) and then set attributes
 * on the feature it returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.IO;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Entities
{
    /// <summary>
    /// An in-memory layer.
    /// </summary>
    public class Layer : ILayer
    {
        public string Name { get; set; }

        public IFeatureCollection Features { get; private set; }

        /// <summary>
        /// The parameterless constructor leaves Name empty.
        /// </summary>
        public Layer() : this(string.Empty)
        {
        }

        public Layer(string name)
        {
            Name = name;
            // Features is created once here and cannot be replaced from outside the class.
            Features = new FeatureCollection();
        }
    }

    /// <summary>
    /// Keeps features in the order they were added; the same feature may be added twice, and
    /// nothing is ever removed.
    /// </summary>
    public class FeatureCollection : IFeatureCollection
    {
        private readonly List<IFeature> _features = new List<IFeature>();

        public int Count { get { return _features.Count; } }

        /// <summary>
        /// The text is not checked here, so malformed WKT shows only when ToWkb parses it; the new
        /// feature is returned so the caller can add attributes to it.
        /// </summary>
        public IFeature Add(string wkt, int srid)
        {
            var feature = new FeatureEntity(new WktGeometry(wkt, srid));
            _features.Add(feature);
            return feature;
        }

        public void Add(IFeature feature)
        {
            _features.Add(feature);
        }

        public IEnumerator<IFeature> GetEnumerator()
        {
            return _features.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class FeatureEntity : IFeature
    {
        public Telviren.SDK.Interfaces.Geometries.IGeometry Geometry { get; set; }

        public IAttributeCollection Attributes { get; private set; }

        public FeatureEntity(Telviren.SDK.Interfaces.Geometries.IGeometry geometry)
        {
            Geometry = geometry;
            Attributes = new AttributeCollection();
        }
    }

    /// <summary>
    /// A geometry kept as well-known text with its SRID.
    /// </summary>
    public class WktGeometry : Telviren.SDK.Interfaces.Geometries.IGeometry
    {
        private readonly string _wkt;

        public int SRID { get; set; }

        public WktGeometry(string wkt, int srid)
        {
            _wkt = wkt;
            SRID = srid;
        }

        /// <summary>
        /// Parses the text again on every call, through NetTopologySuite, and writes the result as
        /// WKB.
        /// </summary>
        public byte[] ToWkb()
        {
            return new WKBWriter().Write(new WKTReader().Read(_wkt));
        }

        /// <summary>
        /// Returns the WKT exactly as given; the SpatiaLite provider passes this text to
        /// GeomFromText.
        /// </summary>
        public override string ToString()
        {
            return _wkt;
        }
    }

    public class AttributeEntity : IAttribute
    {
        public string Name { get; private set; }

        public object Value { get; set; }

        public AttributeEntity(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    /// <summary>
    /// Attributes in the order they were added; a name is kept once, a second Add replaces the value.
    /// </summary>
    public class AttributeCollection : IAttributeCollection
    {
        private readonly List<IAttribute> _attributes = new List<IAttribute>();

        public object this[string name]
        {
            get
            {
                // Names are compared case-sensitively; a missing name returns null, the same as a
                // stored null value.
                var attribute = _attributes.FirstOrDefault(x => x.Name == name);
                return attribute == null ? null : attribute.Value;
            }
        }

        public void Add(string name, object value)
        {
            // A linear search on each Add, so Add("speed", 1) followed by Add("speed", 2) leaves
            // one attribute, valued 2, in its original position.
            var attribute = _attributes.FirstOrDefault(x => x.Name == name);
            if (attribute != null)
                attribute.Value = value;
            else
                _attributes.Add(new AttributeEntity(name, value));
        }

        public bool Remove(string name)
        {
            // Removes every attribute with exactly this name and reports whether any was there.
            return _attributes.RemoveAll(x => x.Name == name) > 0;
        }

        public IEnumerator<IAttribute> GetEnumerator()
        {
            return _attributes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
