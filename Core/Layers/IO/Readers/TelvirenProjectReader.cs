using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using Telviren.SDK.Data.FileFormat.TelvirenProject;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Readers
{
    public class TelvirenProjectReader : BaseReader, IFeatureReader
    {

        private readonly TelvirenKmlProject _projectReader;
        private readonly Telviren.SDK.Interfaces.ILayer _layer;
        private int _read;
        private Dictionary<string, Type> _att = new Dictionary<string, Type>();
        /// <summary>
        /// Failures to open the file are passed on to the caller, and a missing file throws
        /// FileNotFoundException. An empty layer defines only the "Geometry" column.
        /// </summary>
        public TelvirenProjectReader(ILayerIOSettings iooptions) : base(iooptions)
        {
            try
            {
                FileInfo f = new FileInfo(ConnectionString);
                _att.Add("Geometry", typeof(IGeometry));
                if (f.Exists)
                {
                    _projectReader = new TelvirenKmlProject();
                    _projectReader.OpenDocument(f);
                    _layer = _projectReader.Layer;
                    // Columns come from the first feature only: names that only appear on later
                    // features are not listed. A null value there is typed as object.
                    var test = TelvirenSDKReader.Read(_layer, 0, 1).FirstOrDefault();
                    foreach (var at in test?.Attributes?.GetNames() ?? new string[0])
                    {
                        if (!_att.ContainsKey(at))
                            _att.Add(at, test.Attributes[at]?.GetType() ?? typeof(object));

                    }

                }
                else
                    throw new FileNotFoundException("Project file not found.", f.FullName);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<Feature> Read(int count)
        {
            var l = TelvirenSDKReader.Read(_layer, _read, count);
            // Advances by the number actually returned, so a short page at the end of the layer
            // keeps the offset right.
            _read += l.Count;
            return l;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions => _att;


        public EPSG Epsg => EPSG.WGS84;

        public void Dispose()
        {

        }
    }
}
