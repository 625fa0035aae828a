/*
 * Holds the settings of the MDB layer: a GUID string and a Stamp timestamp as attribute
 * definitions, and an options map whose only starting entry is "name", set to LAYER_NAME.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Storage.Reader
{
    /// <summary>
    /// The layer of a survey database: one point per frame, keyed by the frame's GUID.
    /// </summary>
    public class MdbLayerSettings : ILayerIOSettings
    {
        public const string LAYER_NAME = "MDB";

        public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }

        public IDictionary<string, string> Options { get; set; }

        public EPSG InputFormat { get; set; }

        public EPSG OutputFormat { get; set; }

        public MdbLayerSettings()
        {
            AtrributeDefinitions = new List<KeyValuePair<string, Type>>
            {
                new KeyValuePair<string, Type>("GUID", typeof(string)),
                new KeyValuePair<string, Type>("Stamp", typeof(DateTime))
            };
            Options = new Dictionary<string, string> { { "name", LAYER_NAME } };
        }

        /// <summary>
        /// The list and the dictionary are copied into new instances, so the clone's attributes and
        /// options can be edited without touching the original; their entries are shared, but
        /// KeyValuePair entries and string keys and values cannot change in place.
        /// </summary>
        public object Clone()
        {
            return new MdbLayerSettings
            {
                AtrributeDefinitions = AtrributeDefinitions.ToList(),
                Options = new Dictionary<string, string>(Options),
                InputFormat = InputFormat,
                OutputFormat = OutputFormat
            };
        }
    }
}
