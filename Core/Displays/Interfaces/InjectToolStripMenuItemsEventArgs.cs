/*
 * Event data that holds a list of tool strip items. The constructor creates the list empty, and
 * handlers add items to it because only the setter is private.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Core.Displays.Interfaces {
    public class InjectToolStripMenuItemsEventArgs : EventArgs {
        public List<ToolStripItem> Items { get; private set; }

        public InjectToolStripMenuItemsEventArgs() {
            Items = new List<ToolStripItem>();
        }
    }
}
