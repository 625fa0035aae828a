/*
 * Loads a camera pose path document from a file and returns its features as NetTopologySuite
 * features. The constructor opens the file once and keeps the document's layer, and `Valid`
 * reports whether that worked. `Features()` reads that kept layer on each call, converting every
 * geometry through WKB and copying its attributes onto a new feature.
 */
using System;
using System.Collections.Generic;
using Telviren.SDK.Data.IO.CameraPosePath;
using Telviren.SDK.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using AttributesTable = NetTopologySuite.Features.AttributesTable;

namespace Core.Layers.DataProviders
{
    public class CameraPosePathLayerProvider
    {
        private readonly CameraPosePath _path;
        private readonly ILayer _layer;
        public bool Valid { get; private set; }
        public CameraPosePathLayerProvider(string url)
        {
            try
            {
                var fileInfo = new System.IO.FileInfo(url);
                // A missing file leaves `Valid` at its default `false` and `_layer` null, the same
                // end state as a failed open.
                if (fileInfo.Exists)
                {
                    _path = new CameraPosePath();
                    _path.OpenDocument(fileInfo);
                    _layer = _path.Layer;
                    Valid = true;
                }
            }
            catch (Exception)
            {
                Valid = false;
            }

        }

        public string Name
        {
            get { return "Camera Pose Path"; }
        }

        public string Projection
        {
            get { return "WGS84"; }
        }

        /// <summary>
        /// Builds a new list on every call, so callers own the result and changing it does not
        /// affect the layer.
        /// </summary>
        public List<Feature> Features()
        {
            var listResult = new List<Feature>();

            var reader = new WKBReader();
            // Any exception ends the loop and returns the features converted so far; on an invalid
            // provider the null `_layer` makes this an empty list.
            try
            {
                foreach (var feature in _layer.Features)
                {
                    // The WKB round trip turns the SDK geometry into a NetTopologySuite geometry,
                    // since the two libraries share no geometry type.
                    byte[] wbk = feature.Geometry.ToWkb();
                    var geom = reader.Read(wbk);
                    var inFeature = new Feature(geom, new AttributesTable());
                    if(feature.Attributes != null)
                    {
                        foreach (var attribute in feature.Attributes)
                        {
                            inFeature.Attributes.AddAttribute(attribute.Name, attribute.Value);
                        }
                    }
                    listResult.Add(inFeature);
                }
            }
            catch (Exception)
            {

            }
            return listResult;

        }
    }
}
