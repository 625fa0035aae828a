/*
 * Holds the attribute schema and string options used when a layer is created, and can copy itself.
 * Both constructors put the attributes into a new list, but the options dictionary is kept by
 * reference, so a caller that later changes it also changes these settings.
 */
using Core.Layers.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Visualizers.OrthoProjection
{
    public class DefaultLayerSettings : ILayerIOSettings, System.ICloneable
    {
        #region Properties

        public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }

        public IDictionary<string, string> Options { get; set; }

        /// <summary>
        /// Input coordinates format not inlcuded on OGR
        /// </summary>
        public EPSG InputFormat { get; set; }

        /// <summary>
        /// Coordinates Format of the output
        /// </summary>
        public EPSG OutputFormat { get; set; }


        #endregion

        #region Constructors

        public DefaultLayerSettings(IDictionary<string, string> opt)
        {
            AtrributeDefinitions = new List<KeyValuePair<string, Type>>();
            Options = opt;
        }

        public DefaultLayerSettings(IEnumerable<KeyValuePair<string, Type>> attrib, IDictionary<string, string> opt)
        {
            // ToList copies the caller's sequence, so later changes to attrib are not seen here; a
            // null attrib throws.
            AtrributeDefinitions = attrib.ToList();
            Options = opt;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Copies both collections into new containers. InputFormat and OutputFormat are not passed
        /// on, so the copy has their default values. A null attribute list becomes an empty one,
        /// but a null Options throws when the loop starts.
        /// </summary>
        public object Clone()
        {
            var attribCl = new List<KeyValuePair<string, Type>>();
            if (AtrributeDefinitions != null)
            {
                foreach (var kv in AtrributeDefinitions)
                {
                    attribCl.Add(new KeyValuePair<string, Type>((string)kv.Key.Clone(), kv.Value));
                }
            }


            var dictCl = new Dictionary<string, string>();
            foreach (var kv in Options)
            {
                dictCl.Add((string)kv.Key.Clone(), (string)kv.Value.Clone());
            }
            return new DefaultLayerSettings(attribCl, dictCl);
        }

        #endregion
    }
}
