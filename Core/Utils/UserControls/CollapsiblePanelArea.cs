using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A scrolling area that stacks its items from the top, each as wide as the area, in the
    /// order they are added.
    /// </summary>
    public class CollapsiblePanelArea : Panel
    {
        public CollapsiblePanelArea()
        {
            AutoScroll = true;
        }

        /// <summary>Adds the item below the items added before.</summary>
        public void AddItem(Control item)
        {
            Controls.Add(item);
        }

        /// <summary>
        /// Every control added, also by a derived panel's designer code, goes below the others.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Dock = DockStyle.Top;
            // Docking runs from the last control to the first, so the new item goes to the front
            // of the list to be placed below the others.
            e.Control.BringToFront();
        }
    }
}
