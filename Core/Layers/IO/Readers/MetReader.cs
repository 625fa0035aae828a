/*
 * Loads a MET file into an in-memory layer once, during construction, then hands out its features
 * in pages. The feature-class option picks which part of the file MetLoader inserts. Read takes
 * successive slices from that layer through the shared paging helper and advances a running
 * offset, so each call continues where the last one stopped. Attribute definitions start with a
 * single Geometry entry and grow only when ScanForAttributes is called. Schema selection offers
 * one fixed schema and the class names from MetLoader's schema table.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.IO.Met;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Layers.IO.Readers
{
    public class MetReader : BaseReader, IFeatureReader, ISupportAttributeScan, ISupportFeatureSchemaSelection
    {
        private Telviren.SDK.Interfaces.ILayer _layer;
        /// <summary>
        /// Number of features already returned, used as the start offset of the next Read.
        /// </summary>
        private int _read;
        private Dictionary<string, Type> _ad = new Dictionary<string, Type>();
        /// <summary>
        /// Maps each class name to its property list, taken from MetLoader.Schemas;
        /// GetPropertiesForFeatureClass reads only the property names.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<string, Type>>> _schemas;
        private string _featureClass;

        public MetReader(ILayerIOSettings iooptions)
            : base(iooptions)
        {
            _layer = new Telviren.SDK.Data.Entities.Layer();

            _schemas = MetLoader.Schemas();

            String section = null;

            if (iooptions.Options.ContainsKey(Core.Layers.Interfaces.IO.Constants.FEATURE_CLASS_NAME))
            {
                section = iooptions.Options[Core.Layers.Interfaces.IO.Constants.FEATURE_CLASS_NAME];
            }

            // With no option everything is loaded, and Z1 does the same; any name other than
            // Profile, Z1, Z2 or Points skips loading, which leaves the layer empty so Read
            // returns nothing.
            if (section == null)
                MetLoader.TryInsert(_layer, new FileInfo(ConnectionString), EPSG_LIST.Entry[Epsg], MetLoader.MetType.All);
            else if (section.Equals("Profile"))
                MetLoader.TryInsert(_layer, new FileInfo(ConnectionString), EPSG_LIST.Entry[Epsg], MetLoader.MetType.Profile);
            else if (section.Equals("Z1"))
                MetLoader.TryInsert(_layer, new FileInfo(ConnectionString), EPSG_LIST.Entry[Epsg], MetLoader.MetType.All);
            else if (section.Equals("Z2"))
                MetLoader.TryInsert(_layer, new FileInfo(ConnectionString), EPSG_LIST.Entry[Epsg], MetLoader.MetType.Z2);
            else if (section.Equals("Points"))
                MetLoader.TryInsert(_layer, new FileInfo(ConnectionString), EPSG_LIST.Entry[Epsg], MetLoader.MetType.Details);

            // Added after loading and guarded by ContainsKey in the scan, so a scanned attribute
            // named Geometry keeps the IGeometry type.
            _ad.Add("Geometry", typeof(IGeometry));
        }

        public IEnumerable<NetTopologySuite.Features.Feature> Read(int count)
        {
            var features = TelvirenSDKReader.Read(_layer, _read, count);

            // Advances by the number of features actually returned, so a short final page, such as
            // 3 of 10 requested, moves the offset by 3.
            _read += features.Count;

            return features;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _ad; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Only the first recordsToScan features are inspected. An attribute first seen later is
        /// not listed. The first type seen for a name wins, and a null value is skipped.
        /// </summary>
        public void ScanForAttributes(int recordsToScan)
        {
            foreach (var feature in _layer.Features.Take(recordsToScan))
            {
                foreach (var attr in feature.Attributes)
                {
                    if (attr.Value != null && !_ad.ContainsKey(attr.Name))
                        _ad.Add(attr.Name, attr.Value.GetType());
                }
            }
        }

        /// <inheritdoc />
        public IEnumerable<string> FeatureSchemas
        {
            get { return new List<string>() { "Default" }; }
        }

        /// <inheritdoc />
        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            // Returns every class name whatever featureSchema is passed, which fits the single
            // Default schema.
            return _schemas.Keys.ToList();
        }

        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            // An unknown class name yields an empty list instead of a lookup failure.
            if (_schemas == null || !_schemas.ContainsKey(className))
                return new List<string>();

            return _schemas[className].Select(x => x.Key);
        }

        /// <inheritdoc />
        public void SetFeatureClass(string schema, string featureClass)
        {
            _featureClass = featureClass;
        }
    }
}
