/*
 * Event data for a visualizer toggle, pairing the visualizer with its DockPanel Suite dock window
 * and a boolean flag; the constructor sets all three, and each stays settable afterwards.
 */
using System;
using WeifenLuo.WinFormsUI.Docking;

namespace Core.Visualizers.Interfaces
{
    public class VisualizerToggledEventArgs : EventArgs
    {
        public bool Toggled { get; set; }
        public IVisualizer Visualizer { get; set; }
        public DockContent DockContent { get; set; }
        public VisualizerToggledEventArgs(IVisualizer visualizer, DockContent dockContent, bool toggled)
        {
            Visualizer = visualizer;
            DockContent = dockContent;
            Toggled = toggled;
        }
    }
}
