/*
 * Event data that asks for autocomplete values for one attribute of a feature in a layer. Values
 * starts as an empty list that handlers can fill, though they cannot replace it.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using NetTopologySuite.Features;

namespace Core.Utils.UserControls
{
    public class AutoCompleteValuesRequestedEventArgs : EventArgs
    {
        public List<string> Values { get; private set; }
        public AttributeDescription Description { get; private set; }
        public Feature Feature { get; private set; }
        public ILayer Layer { get; private set; }

        public AutoCompleteValuesRequestedEventArgs(AttributeDescription description, Feature feature, ILayer layer)
        {
            Description = description;
            // Created here so that handlers can add to it without a null check.
            Values = new List<string>();
            Feature = feature;
            Layer = layer;
        }
    }
}
