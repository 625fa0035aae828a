/*
 * Keeps a list of layer names, changed through the getter since it has no setter, and a distance
 * value.
 */
using System.Collections.Generic;
using Core.Layers.Interfaces;

namespace Core.Layers.DataProviders
{
    public class AdvancedOptions : IAdvancedOptions
    {
        private List<string> _nearLayers = new List<string>();

        public IList<string> NearLayers
        {
            get { return _nearLayers; }
        }

        public double NearLayersDistance { get; set; }
    }
}
