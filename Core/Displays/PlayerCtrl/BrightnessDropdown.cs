/*
 * A dropdown that hosts one BrightnessControl. Callers reach the control through the property to
 * subscribe to its event. On opening, the control takes the renderer's dropdown background color,
 * and once open it takes focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Core.Displays.PlayerCtrl
{
    public class BrightnessDropdown : ToolStripDropDown
    {
        private BrightnessControl _control = new BrightnessControl();

        public BrightnessDropdown()
        {
            Items.Add(new ToolStripControlHost(_control));
        }

        public BrightnessControl BrightnessControl
        {
            get { return _control; }
        }

        private void control_SelectionCancelled(object sender, EventArgs e)
        {
            Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        protected override void OnOpening(CancelEventArgs e)
        {
            base.OnOpening(e);
            // The background is only copied when the renderer is a ToolStripProfessionalRenderer;
            // otherwise the control keeps its own color.
            ToolStripProfessionalRenderer renderer = this.Renderer as ToolStripProfessionalRenderer;
            if (renderer != null)
                _control.BackColor = renderer.ColorTable.ToolStripDropDownBackground;
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            _control.Focus();
        }
    }
}
