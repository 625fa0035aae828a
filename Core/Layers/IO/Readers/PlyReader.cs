/*
 * Reads a PLY file by parsing all of it into an in-memory layer during construction, then returns
 * its features in pages using a running offset. The coordinate system is always set to unknown.
 * Attribute definitions start with Geometry and grow only through ScanForAttributes.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.IO.Ply;
using Telviren.SDK.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Layers.IO.Readers
{
    public class PlyReader : FileStreamReader, IFeatureReader, ISupportAttributeScan
    {
        private Telviren.SDK.Interfaces.ILayer _layer;
        private int _read;
        private Dictionary<string, Type> _ad = new Dictionary<string, Type>();

        public PlyReader(ILayerIOSettings iooptions)
            : base(iooptions)
        {
            // Open must run first because Stream is wrapped next; PlyLoader then parses the file
            // inside the constructor.
            Open();
            _layer = new Telviren.SDK.Data.Entities.Layer();
            StreamReader reader = new StreamReader(Stream);
            this.Epsg = EPSG.UNKOWN;
            _ad.Add("Geometry", typeof(IGeometry));
            // The layer is loaded with the unknown EPSG entry, matching the Epsg value set just
            // above.
            PlyLoader.TryInsert(_layer, reader, EPSG_LIST.Entry[EPSG.UNKOWN]);
        }

        public IEnumerable<NetTopologySuite.Features.Feature> Read(int count)
        {
            var features = TelvirenSDKReader.Read(_layer, _read, count);

            _read += features.Count;

            return features;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _ad; }
        }

        /// <summary>
        /// Declared with new, so it hides the base method instead of overriding it, and only
        /// forwards to base.Dispose.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Only the first recordsToScan features are examined. The first value's runtime type fixes
        /// each attribute's type, and a null value is skipped.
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
    }
}
