/*
 * Streams LAS point data as features in pages. The constructor opens the file read-only and wraps
 * it in a LASReader. Each Read asks that reader for the next count points from the running offset
 * _read. It marks them as WGS84 (SRID 4326) and reprojects them when the layer's SRID differs from
 * the WGS84 entry in EPSG_LIST. Dispose closes the stream.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.IO;
using Transformations = Core.Utils.Gis.Transformations;

namespace Core.Layers.IO.Readers
{
    public class LasReader : BaseReader, IFeatureReader
    {
        private bool _isDisposed;
        private int _read;

        private LASReader _reader;
        private FileStream _stream;

        public LasReader(ILayerIOSettings settings) : base(settings)
        {
            _stream = new FileStream(ConnectionString, FileMode.Open, FileAccess.Read);
            _reader = new LASReader(_stream);
            _ad.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
            settings.AtrributeDefinitions = _ad;
            _read = 0;
        }

        public IEnumerable<Feature> Read(int count)
        {
            var f = _reader.Read(_read, count);
            foreach (var ff in f)
            {
                // Points are marked 4326 before any reprojection, so each geometry carries its
                // source system into Transformations.Transform.
                ff.Geometry.SRID = 4326;
                if (SRID != EPSG_LIST.Entry[EPSG.WGS84])
                {
                    ff.Geometry = Transformations.Transform(ff.Geometry, null);
                }
            }

            // The offset advances by the number of points actually returned, so a short last page
            // leaves _read at the true end.
            _read += f.Count;
            return f;
        }

        private List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();
        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions => _ad;

        public void Dispose()
        {
            lock (_reader)
            {
                // The flag turns a second Dispose into a no-op.
                if (_isDisposed)
                    return;
                _isDisposed = true;
                _stream.Dispose();
            }
        }
    }
}
