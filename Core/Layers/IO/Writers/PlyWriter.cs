/*
 * Buffers every written feature and produces a single PLY file only on Dispose: the whole buffer
 * is converted to an SDK feature set, then to a PLY object, which is written to the connection
 * string path.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Telviren.SDK.Data.IO.Ply;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Writes .ply files.
    /// </summary>
    public class PlyWriter : BaseWriter, IFeatureWriter
    {
        private List<Feature> _features = new List<Feature>();

        public PlyWriter(ILayerIOSettings settings) : base(settings)
        {
        }

        public void Write(IEnumerable<Feature> features)
        {
            // Nothing reaches disk here; Dispose has to be called to get a file.
            _features.AddRange(features);
        }

        public void Dispose()
        {
            lock (_features)
            {
                var telvirenFeature = TelvirenSDKWriter.Write(_features, 0, _features.Count);
                var plyObject = PlyCreator.From(telvirenFeature);
                Telviren.SDK.Data.IO.Ply.PlyWriter.Write(plyObject, ConnectionString);
            }
        }
    }
}
