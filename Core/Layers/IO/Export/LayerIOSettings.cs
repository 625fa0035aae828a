/*
 * Holds the attribute definitions, string options and input and output EPSG codes used to
 * configure readers and writers, and can produce an independent copy through Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Layers.IO.Export
{
    public class LayerIOSettings : ILayerIOSettings, ICloneable
    {
        #region ILayerAdvancedSettings Members

        public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }
        public IDictionary<string, string> Options { get; set; }
        public EPSG OutputFormat { get; set; }
        public EPSG InputFormat { get; set; }
        #endregion

        public LayerIOSettings(IDictionary<string, string> opt)
        {
            AtrributeDefinitions = new List<KeyValuePair<string, Type>>();
            Options = opt;
        }

        /// <summary>
        /// Copies the attribute sequence into a new list but keeps the options dictionary by
        /// reference.
        /// </summary>
        public LayerIOSettings(IEnumerable<KeyValuePair<string, Type>> attrib, IDictionary<string, string> opt)
        {
            AtrributeDefinitions = attrib.ToList();
            Options = opt;
        }

        public LayerIOSettings(List<KeyValuePair<string, Type>> list)
        {
            AtrributeDefinitions = list;
            Options = new Dictionary<string, string>();
        }

        /// <summary>
        /// The copy gets its own list and dictionary, so adding or removing entries on it leaves
        /// this instance unchanged; Type values are shared, a null attribute list becomes an empty
        /// one, null option values stay null, and Options must not be null.
        /// </summary>
        public object Clone()
        {
            List<KeyValuePair<string, Type>> attrib = new List<KeyValuePair<string, Type>>();
            if (AtrributeDefinitions != null)
            {
                foreach (var item in AtrributeDefinitions)
                {
                    attrib.Add(new KeyValuePair<string, Type>((string)item.Key.Clone(),item.Value));
                }
            }

            var opt = Options.ToDictionary( x => (string)x.Key.Clone(), x => x.Value == null ? (string)null : (string)x.Value.Clone());

            return new LayerIOSettings(attrib, opt)
            {
                InputFormat = this.InputFormat,
                OutputFormat = this.OutputFormat
            };
        }
    }
}
