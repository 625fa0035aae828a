/*
 * Declares a "Geometry" column typed IGeometry and a "COLOR" column typed Color, and hands that
 * list to the settings when constructed. Read(count) gives no features whatever count is. A
 * FileStream field may back the reader; Dispose releases it at most once.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;

using System.Drawing;
using System.IO;

namespace Core.Layers.IO.Readers
{
    /// <summary>
    /// Builds the same "Geometry" and "COLOR" columns as the other readers, but Read(count) always
    /// returns an empty list.
    /// </summary>
    public class GridReader : BaseReader, IFeatureReader
    {


        private FileStream _stream;

        private bool _isDisposed;
        public GridReader(ILayerIOSettings settings) : base(settings)
        {
            _ad.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
            _ad.Add(new KeyValuePair<string, Type>("COLOR", typeof(Color)));
            settings.AtrributeDefinitions = _ad;
        }
        private void Read()
        {
            if (CanRead())
                lock (_stream)
                {
                    _stream = new FileStream(ConnectionString, FileMode.Open, FileAccess.Read);
                }

        }

        public IEnumerable<Feature> Read(int count)
        {
            // A new empty list comes back on every call, so a caller that pages until it gets an
            // empty result stops after the first call.
            return new List<Feature>();
        }

        private bool _first = true;

        private List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();
        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions => _ad;

        /// <summary>
        /// The _isDisposed check inside the lock makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            // With no stream there is nothing to release, and returning here also avoids locking
            // on null, which would throw.
            if (_stream == null)
                return;
            lock (_stream)
            {
                if (_isDisposed)
                    return;
                _isDisposed = true;
                _stream.Dispose();
            }
        }

        public bool CanRead()
        {
            // This is false while no stream exists, and also after Dispose, since a disposed
            // FileStream reports CanRead as false.
            return _stream != null && _stream.CanRead;
        }
    }
}
