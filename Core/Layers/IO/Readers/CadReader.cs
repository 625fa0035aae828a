/*
 * Reads features from a CAD file opened through the connection string, loading the whole file into
 * memory on the first read or scan and then handing out successive slices of it. Attribute
 * definitions start from the settings, or just a geometry column when none are given, and
 * ScanForAttributes can extend them from a random sample of loaded features.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeoAPI.Geometries;
using GeoAPI.CoordinateSystems;
using NetTopologySuite;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.Features;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis;

namespace Core.Layers.IO.Readers
{
    public class CadReader : BaseReader, IFeatureReader, ISupportAttributeScan
    {
        #region Private members

        private Core.Utils.Gis.CADReader _reader;
        private FileStream _stream;
        private bool _isDisposed;

        private Dictionary<string, Type> _ad = new Dictionary<string, Type>();
        private List<Feature> _features;
        private int _read;
        #endregion

        #region Constructor
        public CadReader(ILayerIOSettings settings, LayerDataProviderFormat format)
            : base(settings)
        {
            _stream = new FileStream(ConnectionString, FileMode.Open, FileAccess.Read);

            // Duplicate names in the settings keep the first type given.
            if (settings.AtrributeDefinitions == null || settings.AtrributeDefinitions.Count().Equals(0))
            {
                _ad.Add("Geometry", typeof(IGeometry));
            }
            else
            {
                foreach (var attr in settings.AtrributeDefinitions)
                {
                    if (!_ad.ContainsKey(attr.Key))
                    {
                        _ad.Add(attr.Key, attr.Value);
                    }
                }
            }

            // Formats other than DXF and DWG leave _reader unset.
            switch (format)
            {
                case LayerDataProviderFormat.DXF:
                    _reader = new CADReader(_stream, CADReader.Format.DGN);
                    break;
                case LayerDataProviderFormat.DWG:
                    _reader = new CADReader(_stream, CADReader.Format.DWG);
                    break;
                default:
                    break;
            }
        }
        #endregion

        private void TryReadAll()
        {
            // The lock makes the load happen at most once when called from several threads.
            lock (_ad)
            {
                if (_features == null)
                {
                    _features = _reader.ReadAll();
                }
            }
        }


        #region Public members

        #region ISupportAttributeScan

        public void ScanForAttributes(int count)
        {
            TryReadAll();
            Random r = new Random();

            // Ordering by a random key draws up to count features without repeats; names already
            // defined keep their type, and a new name gets the type of the first non-null value
            // seen.
            var list = this._features.OrderBy(x => r.Next())
                .Take(count);

            foreach (Feature f in list)
            {
                foreach (var name in f.Attributes.GetNames())
                {
                    if (!_ad.ContainsKey(name) && f.Attributes[name] != null)
                    {
                        // A null attribute value is skipped, as its type is unknown.
                        _ad.Add(name, f.Attributes[name].GetType());
                    }
                }
            }
        }
        #endregion

        public IEnumerable<Feature> Read(int count)
        {
            TryReadAll();
            // Skip uses the position before this call, then the position advances by the requested
            // count: with 250 features and count 105, calls return 105, 105 and 40 features, then
            // none.
            var result = _features.Skip(_read).Take(count);
            
            _read += count;

            return result;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get
            {
                return _ad;
            }
        }

        public void Dispose()
        {
            lock (_reader)
            {
                // The flag limits disposal to one time; only the file stream is released.
                if (!_isDisposed)
                {
                    _isDisposed = true;
                    _stream.Dispose();
                }
            }
        }
        #endregion

    }

}
