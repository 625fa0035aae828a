/*
 * Reads one named table from a SpatiaLite file. The constructor opens the layer and takes its EPSG
 * code from the stored SRID. The first Read loads the whole layer into memory, and each call then
 * returns the next slice using a running offset.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Telviren.SDK.Data.IO.SpatialDbLayer;
using Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite;
using Telviren.SDK.Interfaces;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.IO;

namespace Core.Layers.IO.Readers
{
    public class SpatiaLiteReader : BaseReader, IFeatureReader
    {

        private SpatialDbLayer _spatialLayer;
        private Telviren.SDK.Interfaces.ILayer _layer;
        private int _read;

        public SpatiaLiteReader(ILayerIOSettings settings):
            base(settings)
        {
            _spatialLayer = new SpatialDbLayer(new SqliteSpatialDbLayerProvider());
            _spatialLayer.Name = settings.Options[Core.Layers.Interfaces.IO.Constants.FEATURE_CLASS_NAME];
            _spatialLayer.Url = new FileInfo(ConnectionString);
            _spatialLayer.Open();
            // The EPSG code comes from the SRID stored in the file, not from the settings.
            this.Epsg = EPSG_LIST.Entry[_spatialLayer.SRID];
            _read = 0;
        }

        public IEnumerable<Feature> Read(int count)
        {
            List<Feature> retorno = new List<Feature>();
            // Retrieval waits for the first Read and happens only once; later pages come from the
            // same layer.
            if (_layer == null)
                _layer = _spatialLayer.Retrieve();

            retorno.AddRange(TelvirenSDKReader.Read(_layer, _read, count));
                
     
            _read += retorno.Count;

            return retorno;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            // The schema comes directly from the spatial layer opened in the constructor.
            get { return _spatialLayer.Schema; }
        }

        public void Dispose(){}
    }
}
