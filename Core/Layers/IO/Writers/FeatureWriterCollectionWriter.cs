/*
 * Fans every call out to each added writer in order. Write hands the same feature sequence to all
 * of them, and Dispose disposes them all, so each added writer must implement IDisposable.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using System;

namespace Core.Layers.IO.Writers
{
    public class FeatureWriterCollectionWriter : IFeatureWriter, IDisposable
    {
        private List<IFeatureWriter> _writers = new List<IFeatureWriter>();

        public void Add(IFeatureWriter writer)
        {
            _writers.Add(writer);
        }

        public EPSG Epsg
        {
            // With no writers the EPSG defaults to 0; otherwise it is the first writer's value.
            get { return _writers.Any() ? _writers.FirstOrDefault().Epsg : 0; }
        }

        public void Write(IEnumerable<Feature> features)
        {
            _writers.ForEach(x => x.Write(features));
        }

        public void Dispose()
        {
            _writers.ForEach(x => ((IDisposable)x).Dispose());
        }

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, System.Type>> attributeDefinitions)
        {
        }
    }
}
