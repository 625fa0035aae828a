/*
 * Loads a whole GeoJSON file into memory when the reader is built, then hands its features out in
 * pages. Json.NET first binds the text to the nested plain classes below. Each feature's geometry
 * and properties are then converted into NetTopologySuite objects, and features whose geometry
 * can't be converted are dropped. While loading, the column list _ad grows with the name and
 * runtime type of each property as it is first seen, after an initial Geometry column. Read walks
 * the loaded list with a cursor that is kept between calls.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Layers.IO.Readers
{
    public class GeoJsonReader : BaseReader, IFeatureReader
    {
        #region CLASSES

        /// <summary>
        /// These plain classes follow the shape of a GeoJSON document so Json.NET can bind to them.
        /// Json.NET matches JSON keys such as "type" to these properties regardless of case.
        /// </summary>
        public class Properties
        {
            public string Name { get; set; }
        }

        public class Crs
        {
            public string Type { get; set; }
            public Properties Properties { get; set; }
        }

        public class Geometry
        {
            public string Type { get; set; }
            /// <summary>
            /// Coordinates stay a raw JArray because their nesting depth depends on the geometry
            /// type: a Point holds [x, y], a LineString a list of those, a Polygon a list of rings,
            /// and a MultiPolygon a list of polygons.
            /// </summary>
            public JArray Coordinates { get; set; }
        }

        public class Feature
        {
            public string Type { get; set; }
            /// <summary>
            /// Properties stay a JObject so that any set of keys can be read; TransformAttributes
            /// converts the values later.
            /// </summary>
            public JObject Properties { get; set; }
            public Geometry Geometry { get; set; }
        }

        public class FeatureCollection
        {
            public string Type { get; set; }
            public Crs Crs { get; set; }
            public List<Feature> Features { get; set; }

        }


        #endregion

        /// <summary>
        /// Holds every converted feature for as long as the reader lives.
        /// </summary>
        private List<NetTopologySuite.Features.Feature> _features = new List<NetTopologySuite.Features.Feature>();
        /// <summary>
        /// Index of the next feature Read hands out; it only ever moves forward.
        /// </summary>
        private int _position;

        public GeoJsonReader(ILayerIOSettings settings) : base(settings)
        {
            // Geometry becomes the first column; UpdateSchema appends the rest while ReadFeatures
            // runs.
            _ad.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
            // This list instance is assigned before ReadFeatures appends columns to it, so columns
            // found while loading are added to the same object.
            settings.AtrributeDefinitions = _ad;
            // The file is read and converted in full here, so an unreadable path or malformed JSON
            // makes construction fail.
            ReadFeatures();
        }

        #region READ

        private void ReadFeatures()
        {
            var content = File.ReadAllText(ConnectionString);

            FeatureCollection collection = JsonConvert.DeserializeObject<FeatureCollection>(content);

            // A null result or a missing features array leaves the reader empty, and Read then
            // yields nothing.
            if (collection == null || collection.Features == null)
                return;

            foreach (var fc in collection.Features)
            {

                NetTopologySuite.Features.Feature feature = Transform(fc);

                // Transform returns null when the geometry is missing or of an unsupported type;
                // such features are skipped and add no columns.
                if (feature != null)
                {
                    _features.Add(feature);
                    UpdateSchema(feature);
                }
            }
        }

        /// <summary>
        /// A column takes the runtime type of the first non-null value seen under its name, and
        /// later features never change it. If "pop" is 12 in the first feature it becomes an Int32
        /// column, and a later 3.5 keeps it Int32. A JSON null arrives from Transform as text, so
        /// it can fix a column as String.
        /// </summary>
        private void UpdateSchema(NetTopologySuite.Features.Feature transformed)
        {
            var atts = transformed.Attributes.GetNames();
            foreach (var attributeName in atts)
            {
                // Names already present, Geometry included, are left as they are.
                if (_ad.Any(x => x.Key == attributeName))
                    continue;

                object val = transformed.Attributes[attributeName];

                if (val == null)
                    continue;

                _ad.Add(new KeyValuePair<string, Type>(attributeName, val.GetType()));
            }
        }

        /// <summary>
        /// Iteration is deferred: _position moves only as the caller enumerates the result, so a
        /// call that is never enumerated consumes nothing. With 5 features, Read(2) yields 0 and 1,
        /// the next Read(2) yields 2 and 3, then 4, then nothing.
        /// </summary>
        public IEnumerable<NetTopologySuite.Features.Feature> Read(int count)
        {
            int i = 0;

            while (_position < _features.Count && i < count)
            {
                yield return _features[_position];
                _position++;
                i++;
            }
        }

        #endregion

        #region TRANSFORM

        /// <summary>
        /// Column names paired with their types, in the order they were first met.
        /// </summary>
        private List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();
        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions => _ad;

        /// <summary>
        /// The geometry is converted first, and a null result drops the whole feature before any
        /// properties are touched.
        /// </summary>
        private NetTopologySuite.Features.Feature Transform(Feature feature)
        {
            NetTopologySuite.Features.Feature transformed = new NetTopologySuite.Features.Feature();

            if ((transformed.Geometry = TransformGeometry(feature.Geometry)) == null)
                return null;

            transformed.Attributes = TransformAttributes(feature.Properties);

            return transformed;
        }

        /// <summary>
        /// Each JSON property becomes one attribute; a null properties object gives an empty table
        /// rather than null.
        /// </summary>
        private IAttributesTable TransformAttributes(JObject obj)
        {
            AttributesTable attributes = new AttributesTable();

            if (obj == null)
                return attributes;

            foreach (var kvp in obj)
            {
                // The Exists check keeps a repeated name to a single entry, with the later value
                // replacing the earlier one.
                if (attributes.Exists(kvp.Key))
                    attributes[kvp.Key] = Transform(kvp.Value);
                else
                    attributes.AddAttribute(kvp.Key, Transform(kvp.Value));
            }

            return attributes;
        }

        /// <summary>
        /// JSON numbers become float or int (an integer beyond int's range keeps its parsed value),
        /// so precise decimals may not fit.
        /// Every other token type, nested objects and arrays included, is stored as its text.
        /// </summary>
        private object Transform(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Float:
                    return (float)token;
                case JTokenType.Guid:
                    return (Guid)token;
                case JTokenType.Integer:
                    // Json.NET holds integer values as long, or as a BigInteger when they are too
                    // big for long. For example, 42 becomes int 42, 5000000000 stays a long, and a
                    // BigInteger is returned unchanged.
                    object value = ((JValue)token).Value;
                    if (value is long l && l >= int.MinValue && l <= int.MaxValue)
                        return (int)l;
                    return value;
                case JTokenType.Null:
                case JTokenType.None:
                case JTokenType.Raw:
                case JTokenType.String:
                default:
                    // A JSON null is turned into text here as well, so it never reaches the table
                    // as null.
                    return token.ToString();
            }
        }

        /// <summary>
        /// Type names match regardless of case, so "Point" and "POINT" both work. Any other type,
        /// such as MultiPoint, returns null and drops the feature.
        /// </summary>
        private IGeometry TransformGeometry(Geometry geometry)
        {
            if (geometry == null || string.IsNullOrEmpty(geometry.Type))
                return null;

            switch (geometry.Type.ToLowerInvariant())
            {
                case "point":
                    return new Point(TransformCoordinate(geometry.Coordinates));
                case "polygon":
                    return TransformPolygon(geometry.Coordinates);
                case "linestring":
                    return TransformLineString(geometry.Coordinates);
                case "multilinestring":
                    return TransformMultiLineString(geometry.Coordinates);
                case "multipolygon":
                    return TransformMultiPolygon(geometry.Coordinates);
            }
            return null;
        }

        /// <summary>
        /// Each element is one polygon's list of rings, which TransformPolygon converts.
        /// </summary>
        private IMultiPolygon TransformMultiPolygon(JArray array)
        {
            List<IPolygon> polygons = new List<IPolygon>();
            for (int i = 0; i < array.Count; i++)
                polygons.Add(TransformPolygon((JArray)array[i]));

            return new MultiPolygon(polygons.ToArray());
        }

        private IGeometry TransformMultiLineString(JArray array)
        {
            List<ILineString> lineStrings = new List<ILineString>();
            for (int i = 0; i < array.Count; i++)
                lineStrings.Add(TransformLineString((JArray)array[i]));

            return new MultiLineString(lineStrings.ToArray());
        }

        private ILineString TransformLineString(JArray array)
        {
            return new LineString(TransformCoordinates(array).ToArray());
        }

        /// <summary>
        /// The first ring is the shell and any further rings are holes: [[outer], [h1], [h2]] gives
        /// a shell with two holes.
        /// </summary>
        private IPolygon TransformPolygon(JArray array)
        {

            List<ILinearRing> rings = new List<ILinearRing>();
            for (int i = 0; i < array.Count; i++)
            {
                ILinearRing lr = new LinearRing(TransformCoordinates((JArray)array[i]).ToArray());
                rings.Add(lr);
            }

            if (rings.Count <= 1)
                return new Polygon(rings[0]);

            return new Polygon(rings[0], rings.Skip(1).ToArray());
        }

        /// <summary>
        /// Lazy; the callers' ToArray forces it.
        /// </summary>
        private IEnumerable<Coordinate> TransformCoordinates(JArray array)
        {
            for (int i = 0; i < array.Count; i++)
                yield return TransformCoordinate((JArray)array[i]);
        }

        /// <summary>
        /// A position with fewer than two numbers gives null. X and Y come from the first two
        /// entries and Z from the third when present; further entries are ignored. [10, 20, 5]
        /// gives X 10, Y 20, Z 5, while [10, 20] leaves Z at CoordinateZ's default.
        /// </summary>
        private Coordinate TransformCoordinate(JArray array)
        {
            if (array.Count < 2)
                return null;

            Coordinate p = new CoordinateZ();

            p.X = (double)array[0];
            p.Y = (double)array[1];

            if (array.Count >= 3)
                p.Z = (double)array[2];

            return p;
        }

        #endregion

        /// <summary>
        /// Nothing to release: the constructor read the whole file with File.ReadAllText, which
        /// closes it.
        /// </summary>
        public void Dispose()
        {
            return;
        }
    }

}
