/*
 * Event data carrying one visualizer; the constructor stores it, though handlers may reassign it
 * through the public setter.
 */
using System;

namespace Core.Visualizers.Interfaces
{
    public class VisualizerLoadedEventArgs : EventArgs
    {
        public IVisualizer Visualizer { get; set; }

        public VisualizerLoadedEventArgs(IVisualizer visualizer)
        {
            Visualizer = visualizer;
        }
    }
}
