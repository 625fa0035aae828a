/*
 * Works as a filter queue: Write strips every attribute that is not in the fixed schema from each
 * feature and enqueues the feature, and Read hands the filtered features back in arrival order.
 * The constructor builds the schema once from the given list, minus the special and geometry-typed
 * entries the flags exclude. One lock guards the queue for both writes and reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.Utils;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Simple reader/writer with a fixed schema.
    /// </summary>
    public class SchemaReaderWriter : IFeatureWriter, IFeatureReader
    {
        public SchemaReaderWriter(
            List<KeyValuePair<string, Type>> schema)
            : this(schema, removeTelvirenSpecialFields: true)
        {
        }

        public SchemaReaderWriter(
            List<KeyValuePair<string, Type>> schema,
            bool removeTelvirenSpecialFields)
            : this(schema, removeTelvirenSpecialFields, true)
        {
        }

        /// <summary>
        /// Dropped from the schema: names starting with "TELVIREN_" or "FeatId" when the first flag
        /// is set, and geometry-typed attributes when the second is set.
        /// </summary>
        public SchemaReaderWriter(
            List<KeyValuePair<string, Type>> schema,
            bool removeTelvirenSpecialFields,
            bool removeIgeometriesFromAttributes)
        {
            // Keys go into a dictionary, so a schema list with the same name twice throws
            // ArgumentException here.
            _schema = new Dictionary<string, Type>();
            foreach (var schemaItem in schema)
            {
                // The prefix checks are case-sensitive, so a lower-case spelling of a special
                // prefix is kept.
                if ((removeTelvirenSpecialFields &&
                    (schemaItem.Key.StartsWith("TELVIREN_") ||
                    schemaItem.Key.StartsWith("FeatId")))
                    ||
                    (removeIgeometriesFromAttributes &&
                    (schemaItem.Value == typeof(IGeometry) ||
                    schemaItem.Value == typeof(Telviren.SDK.Interfaces.Geometries.IGeometry))))
                {
                    continue;
                }
                _schema.Add(schemaItem.Key, schemaItem.Value);
            }

            schema.ToDictionary(
                keyItem => keyItem.Key,
                valueItem => valueItem.Value
            );
        }

        /// <summary>
        /// Fixed to RD whatever the input is.
        /// </summary>
        public EPSG Epsg { get { return EPSG.RD; } }

        private Queue<Feature> _queue = new Queue<Feature>();
        private readonly object _queueLock = new object();

        public void Write(IEnumerable<Feature> features)
        {
            lock (_queueLock)
            {
                foreach (var feature in features)
                {
                    // Features are changed in place, so the caller's feature objects lose these
                    // attributes too.
                    var attrNames = feature.Attributes.GetNames();
                    foreach (var name in attrNames)
                    {
                        if (!_schema.ContainsKey(name))
                        {
                            feature.Attributes.DeleteAttribute(name);
                        }
                    }

                    _queue.Enqueue(feature);
                }
            }
        }

        public void MergeAttributeDefinitions(
            IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
        }

        public void Dispose()
        {
        }

        public IEnumerable<Feature> Read(int count)
        {
            var features = new List<Feature>();
            lock (_queueLock)
            {
                // Stops after count features or when the queue is empty; with count 3 and 5
                // queued, 2 stay for the next call.
                while (features.Count != count && _queue.Count > 0)
                {
                    features.Add(_queue.Dequeue());
                }
            }
            return features;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            // Returns a new list on each call, holding only the filtered schema.
            get { return _schema.ToList<KeyValuePair<string, Type>>(); }
        }


        private Dictionary<string, Type> _schema;
    }
}
