using System;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Tells whether the surface button was switched on; a handler may set Checked to false to
    /// switch the button back off.
    /// </summary>
    public class SurfaceToolStripButtonToggledEventArgs : EventArgs
    {
        public bool Checked { get; set; }

        public SurfaceToolStripButtonToggledEventArgs(bool isChecked)
        {
            Checked = isChecked;
        }
    }
}
