/*
 * Event data pairing a layer type with the edit layer that has been made ready.
 */
using Core.Layers.Interfaces;
using System;

namespace Core.Visualizers.MasterMind.Events
{
    public class LayerReadyEventArgs : EventArgs
    {
        public LayerType Type { get; private set; }
        public IEditLayer Layer { get; private set; }

        public LayerReadyEventArgs(LayerType t, IEditLayer l)
        {
            Type = t;
            Layer = l;
        }
    }
}
