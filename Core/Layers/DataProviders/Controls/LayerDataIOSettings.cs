using System;
using System.Linq;
using System.Collections.Generic;
using Core.Layers.Interfaces;

namespace Core.Layers.DataProviders.Controls
{
    /// <summary>
    /// parameters for the current settings page
    /// </summary>
    public class LayerDataIOSettings : ILayerIOSettings, ICloneable
    {  
        /// <summary>
        /// list of attribute names and types in key-value pairs; used by the newly created empty layer
        /// </summary>
        public List<KeyValuePair<string,Type>> AtrributeDefinitions { get; set;}

        /// <summary>
        /// set of general purpose key value pairs of parameters that are intended to support any additional required parameters
        /// that are specific for a particular connection and page
        /// </summary>
        public IDictionary<string, string> Options { get; set; }

        /// <summary>
        /// EPSG code of the CRS of the data source
        /// </summary>
        public EPSG InputFormat { get; set; }

        /// <summary>
        /// EPSG code of the desired CRS for the input data
        /// </summary>
        public EPSG OutputFormat { get; set; }  
        
        /// <summary>
        /// dummy constructor
        /// </summary>
        public LayerDataIOSettings(IDictionary<string,string> opt)
        {
            // The options dictionary is stored as given, not copied, so the caller still shares
            // it.
            AtrributeDefinitions = new List<KeyValuePair<string, Type>>();
            Options = opt;
        }

        /// <summary>
        /// initialize with attribute definitions
        /// </summary>
        public LayerDataIOSettings(IEnumerable<KeyValuePair<string,Type>> attrib, IDictionary<string,string> opt)
        {
            // Throws if attrib is null; the list is copied, so later changes to the source do not
            // reach it.
            AtrributeDefinitions = attrib.ToList();
            Options = opt;
        }

        /// <summary>
        /// clone of the attribute definitions and options
        /// </summary>
        public object Clone()
        {
            // Attribute definitions and options are copied; InputFormat and OutputFormat are
            // carried into the clone.
            var list = new List<KeyValuePair<string, Type>>();
            if (AtrributeDefinitions != null)
            {
                foreach (var item in AtrributeDefinitions)
                {
                    // Type objects are shared between original and clone; only the name strings
                    // are cloned.
                    list.Add(new KeyValuePair<string, Type>((string)item.Key.Clone(), item.Value));
                }
            }

            var dictionary = new Dictionary<string,string>();
            // Unlike the attribute list, Options is not null-checked, so a null dictionary throws
            // here; a null value also throws on Clone.
            foreach (var item in Options)
            {
                // Add throws on a duplicate key, which a source dictionary with a custom comparer
                // could yield.
                dictionary.Add((string)item.Key.Clone(), (string)item.Value.Clone());
            }

            return new LayerDataIOSettings(list,dictionary) { InputFormat = InputFormat, OutputFormat = OutputFormat };
        }
    }
}
