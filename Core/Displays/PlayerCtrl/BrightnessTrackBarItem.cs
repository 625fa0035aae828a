using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Core.Displays.PlayerCtrl {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip | ToolStripItemDesignerAvailability.StatusStrip)]
    public class BrightnessTrackBarItem : ToolStripControlHost {

        public BrightnessControl BrightnessControl {
            // This cast holds only because the constructor always passes a BrightnessControl to
            // the base class.
            get { return (BrightnessControl)Control; }
        }

        public BrightnessTrackBarItem()
            : base(new BrightnessControl()) {
            // The host item and the hosted control are both made transparent, so the toolbar
            // background shows behind the slider.
            this.BackColor = Control.BackColor = System.Drawing.Color.Transparent;
        }
    } // end class BrightnessTrackBarItem

    // our TrackBar derivative to override default behavior of the control
    public class TransparentTrackBar : TrackBar {

        // define some winproc constants to make code more readable
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_SYSKEYDOWN = 0x0104;

        protected override void OnCreateControl() {
            // This style has to be set before BackColor is assigned, or a transparent colour is
            // rejected.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Without a parent at creation time, the default background is kept.
            if(this.Parent != null) {
                this.BackColor = this.Parent.BackColor;
            }
            base.OnCreateControl();
        }

        // override the default WinProc behavior
        // why? because we want to spoof the keyboard messages to make the trackbar react 
        //     just like a scrollbar
        public override bool PreProcessMessage(ref Message m) {

            // if it is a WM_KEYDOWN message, check to see if this message is destined for us
            if(m.Msg == WM_KEYDOWN) {
                // if the 'key' is a direction that we are interested, we need to fudge the virtual-key
                //  from within the same family that the trackbar naturally handles
                Keys key = (Keys)((int)m.WParam & 0xFFFF); // mask the upper 16 bits
                // Only Up and Down are rewritten; all other keys pass through unchanged.
                switch(key) {
                    case Keys.Up:
                    m.WParam = (IntPtr)Keys.Down;
                    break;
                    case Keys.Down:
                    m.WParam = (IntPtr)Keys.Up;
                    break;
                    default:
                    break; // do nothing
                }
            }
            // Up and Down are swapped before the base call, so the trackbar runs from that
            // rewritten key; Up now lowers the value and Down raises it, as on a vertical
            // scrollbar.
            return base.PreProcessMessage(ref m);
        }
    } // end class TransparentTrackBar

    public enum DisplayStatus {
        PlayForward,
        PlayBackwards,
        Pause
    }
} // end namespace
