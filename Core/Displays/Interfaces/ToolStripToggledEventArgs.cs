/*
 * Event data that pairs a ToolStrip with a toggled flag. Both values are set only through the
 * constructor and are read-only from outside.
 */
using System;
using System.Windows.Forms;

namespace Core.Displays.Interfaces {
    public class ToolStripToggledEventArgs : EventArgs {
        public ToolStrip ToolStrip { get; private set; }
        public bool Toggled { get; private set; }

        public ToolStripToggledEventArgs(ToolStrip toolStrip, bool toggled) {
            ToolStrip = toolStrip;
            Toggled = toggled;
        }
    }
}
