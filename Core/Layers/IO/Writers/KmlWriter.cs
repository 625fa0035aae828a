/*
 * Buffers features in memory and writes them all as KML to the target file when first disposed.
 * The file itself is created, or truncated, as soon as the writer is constructed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Writers
{
    public class KmlWriter : BaseWriter, IFeatureWriter, IDisposable
    {
        private FileStream _stream;
        private bool _isDisposed = false;
        private List<Feature> _features = new List<Feature>();

        public KmlWriter(ILayerIOSettings settings) : base(settings)
        {
            _stream = new FileStream(ConnectionString, FileMode.Create);
        }

        public void Write(IEnumerable<Feature> features)
        {
            _features.AddRange(features);
        }

        public void Dispose()
        {
            lock(_stream)
            {
                if (!_isDisposed)
                {
                    // The flag makes later Dispose calls skip writing, so the features are written
                    // at most once.
                    _isDisposed = true;
                    var writer = new KMLWriter(_stream);
                    writer.Write(_features);
                    _stream.Dispose();
                }
            }
        }
    }
}
