/*
 * Holds layer IO settings built from an attribute definition list, which is stored as given rather
 * than copied, together with an initially empty, writable options dictionary.
 */
using System;
using System.Collections.Generic;

namespace Core.Layers.IO.Export
{
    public class DroneLayerIOSettings : Interfaces.IDroneLayerIOSettings
    {
        public DroneLayerIOSettings(List<KeyValuePair<string,Type>> list)
        {
            AtrributeDefinitions = list;
            Options = new Dictionary<string, string>();
        }

        #region ILayerIOSettings Members

        public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }
        public IDictionary<string, string> Options { get; set; }

        #endregion
    }
}
