using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using GeoAPI.Geometries;

namespace Core.Layers.IO.Writers
{
    public class GeoJsonWriter : BaseWriter, IFeatureWriter
    {
        public class Properties
        {
            public string name { get; set; }
        }

        public class Crs
        {
            public string type { get; set; }
            public Properties properties { get; set; }
        }

        // A geometry is like: {"type": "MultiPolygon","coordinates": [[[[102.0, 2.0], [103.0, 2.0], [103.0, 3.0], [102.0, 3.0], [102.0, 2.0]]], [[[100.0, 0.0], [101.0, 0.0], [101.0, 1.0],[100.0, 1.0], [100.0, 0.0]]]]}
        // this example is a MultiPolygon. The corresponding class would then be:
        public class Geometry
        {
            public string type { get; set; }

            public JArray coordinates { get; set; }
        }

        //{ "type" : "Feature", 
        // "propeties" : {...}, 
        // "geometry": { "type" : "Polygon", 
        //               "coordinates" : [...]
        //             },
        //}
        public class Feature
        {
            public string type { get; set; }

            public Dictionary<string, object> properties { get; set; }

            public Geometry geometry { get; set; }
        }

        //{"type": "FeatureCollection",
        // "features": [
        // { "geometry": {"type": "Point", "coordinates": [102.0, 0.5]},
        //   "properties": {"prop0": "value0"},
        //   "type": "Feature"},
        // { "geometry": {
        //     "type": "LineString",
        //     "coordinates": [
        //       [102.0, 0.0], [103.0, 1.0], [104.0, 0.0], [105.0, 1.0]
        //       ]
        //     },
        //   "properties": {
        //     "prop0": "value0",
        //     "prop1": 0.0
        //     },
        //   "type": "Feature"},
        // { "geometry": {
        //     "type": "Polygon",
        //     "coordinates": [
        //       [ [100.0, 0.0], [101.0, 0.0], [101.0, 1.0],
        //         [100.0, 1.0], [100.0, 0.0] ]
        //       ]
        //   },
        //   "properties": {
        //     "prop0": "value0",
        //     "prop1": {"this": "that"}
        //     },
        //   "type": "Feature",
        //   "crs": { "type" : "proj4", "properties": {"proj" : "+proj=longlat +datum=WGS84 +unit=deg"} }
        //   }
        // ]
        //}
        public class FeatureCollection
        {
            public string type { get; set; }
            public Crs crs { get; set; }
            public List<Feature> features { get; set; }
        }

        private bool _isDisposed;
        private FeatureCollection _featureCollection;

        public GeoJsonWriter(ILayerIOSettings settings)
            : base(settings)
        {
            string proj = "urn:ogc:def:crs:EPSG::";

            // Any other output format leaves the prefix with no code attached.
            switch (Settings.OutputFormat)
            {
                case EPSG.WGS84:
                    proj += "4326";
                    break;
                // UNKOWN is labelled with code 28992, the same as RD.
                case EPSG.UNKOWN:
                case EPSG.RD:
                    proj += "28992";
                    break;
            }

            _featureCollection = new FeatureCollection();
            // The crs is declared once on the collection as a named EPSG URN, e.g.
            // "urn:ogc:def:crs:EPSG::4326".
            _featureCollection.type = "FeatureCollection"; // this is fixed string for a GeoJson.FeatureCollection
            _featureCollection.crs = new Crs() { type = "name", properties = new Properties { name = proj } };
            _featureCollection.features = new List<Feature>();

        }

        public void Write(IEnumerable<NetTopologySuite.Features.Feature> features)
        {
            foreach (var feature in features)
            {
                // Attributes whose names start with "TELVIREN_DB" are left out of the properties.
                // Duplicate attribute names would make ToDictionary throw.
                Dictionary<string, object> dict = feature.Attributes.GetNames().
                    Zip(feature.Attributes.GetValues(), (k, v) => new { k, v }).
                    Where(x => !x.k.StartsWith("TELVIREN_DB")).
                    ToDictionary(x => x.k, x => x.v);

                // Every coordinate is written as [x, y, z], or as [x, y] when it has no Z value.
                JArray coords = ToPositions(feature.Geometry.Coordinates);

                // The coordinates are a flat list of positions. A Point takes the first position;
                // a Polygon is a list of rings (shell first, then holes), e.g. [[[x,y,z],...]];
                // a MultiLineString or MultiPolygon nests one list per part. Other
                // geometry types keep the flat list.
                switch (feature.Geometry.GeometryType)
                {
                    case "Point":
                        coords = coords.First() as JArray;
                        break;
                    case "Polygon":
                        coords = ToRings((IPolygon)feature.Geometry);
                        break;
                    case "MultiLineString":
                        coords = new JArray();
                        for (int i = 0; i < feature.Geometry.NumGeometries; i++)
                            coords.Add(ToPositions(feature.Geometry.GetGeometryN(i).Coordinates));
                        break;
                    case "MultiPolygon":
                        coords = new JArray();
                        for (int i = 0; i < feature.Geometry.NumGeometries; i++)
                            coords.Add(ToRings((IPolygon)feature.Geometry.GetGeometryN(i)));
                        break;
                }

                Feature f = new Feature() { type = "Feature", properties = dict, geometry = new Geometry() { type = feature.Geometry.GeometryType, coordinates = coords } };
                _featureCollection.features.Add(f);
            }
        }

        private static JArray ToPositions(Coordinate[] coordinates)
        {
            JArray positions = new JArray();
            foreach (Coordinate c in coordinates)
            {
                JArray position = new JArray() { c.X, c.Y };
                if (!double.IsNaN(c.Z))
                    position.Add(c.Z);
                positions.Add(position);
            }
            return positions;
        }

        private static JArray ToRings(IPolygon polygon)
        {
            JArray rings = new JArray() { ToPositions(polygon.ExteriorRing.Coordinates) };
            foreach (ILineString hole in polygon.InteriorRings)
                rings.Add(ToPositions(hole.Coordinates));
            return rings;
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                // The whole collection is kept in memory and written to the file only here.
                // Nothing is written if Dispose is never called.
                System.IO.File.WriteAllText(ConnectionString, JsonConvert.SerializeObject(_featureCollection, Newtonsoft.Json.Formatting.Indented));
            }
        }

    }
}
