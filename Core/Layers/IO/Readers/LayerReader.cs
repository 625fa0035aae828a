/*
 * Serves features already held in an edit layer in batches, with _read as a cursor kept between
 * calls so each call continues where the last stopped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.CoordinateSystems;

namespace Core.Layers.IO.Readers
{
    public class LayerReader : IFeatureReader, IDisposable
    {
        ILayer _editLayer;
        int _read;

        public EPSG Epsg { get; private set; }

        public ILayerIOSettings Settings { get; set; }

        public LayerReader(ILayer editlayer)
        {
            _editLayer = editlayer;
            // The reported EPSG is always WGS84, whatever the layer holds.
            Epsg = EPSG.WGS84;
        }

        public IEnumerable<Feature> Read(int count)
        {
            // A negative count makes the List constructor throw, and zero returns an empty list.
            List<Feature> features = new List<Feature>(count);
            while (_read < _editLayer.FeatureCollection.Features.Count && features.Count < count)
            {
                // The layer's own Feature instances are returned, so edits to them change the
                // layer.
                features.Add(_editLayer.FeatureCollection.Features[_read]);
                _read++;
            }
            return features;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _editLayer.AttributeDefinitions; }
        }

        public void Dispose()
        {
           
        }
    }
}
