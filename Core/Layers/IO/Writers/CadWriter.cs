/*
 * Buffers every written feature in memory and writes them all to a CAD file only when the writer
 * is disposed. The file name comes from the connection string, with an extension taken from the
 * format name when none is given. The file is created, and any existing file truncated, as soon as
 * the writer is constructed.
 */
using System;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using Core.Utils.Gis;
using System.Collections.Generic;
using System.IO;

namespace Core.Layers.IO.Writers
{
    public class CadWriter : BaseWriter, IFeatureWriter
    {
        private CADWriter _writer;
        private FileStream _stream;
        private bool _isDisposed;
        private int _read;
        private List<Feature> _features = new List<Feature>();
        private List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();

        public CadWriter(Core.Layers.Interfaces.ILayerIOSettings settings, LayerDataProviderFormat format) : base(settings)
        {
            string fileName = ConnectionString;
            // A name without an extension gets one from the format, so "plan" with DXF becomes
            // "plan.dxf". A name like "plan.txt" is kept as it is.
            if (string.IsNullOrEmpty(Path.GetExtension(fileName)))
            {
                fileName = fileName + "." + format.ToString().ToLowerInvariant();
            }

            _stream = new FileStream(fileName, FileMode.Create);

            _ad.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));

            // For a format other than DWG or DXF, _writer stays null, so Dispose writes nothing
            // and only closes the empty file.
            switch (format)
            {
                case LayerDataProviderFormat.DWG:
                    {
                        _writer = new CADWriter(_stream, CADWriter.Format.SHX);
                    }
                    break;
                case LayerDataProviderFormat.DXF:
                    {
                        _writer = new CADWriter(_stream, CADWriter.Format.DXF);
                    }
                    break;
            }
        }

        public void Write(IEnumerable<Feature> features)
        {
            // Nothing reaches the file here; features accumulate until Dispose.
            _features.AddRange(features);
        }

        public void Dispose()
        {
            if (_writer != null)
            {
                // The flag is checked under the lock, so the buffered features are written once
                // even if Dispose is called again. The stream is disposed on every call.
                lock (_writer)
                {
                    if (!_isDisposed)
                    {
                        _isDisposed = true;
                        _writer.Write(_features);
                    }
                }
            }

            if (_stream != null)
            {
                _stream.Dispose();
            }
        }
    }
}
