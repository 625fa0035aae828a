/*
 * Declares a mouse-move callback with the caller, ClickInfo and the WinForms mouse arguments, but
 * no world position.
 */
using Core.Utils.Types;

namespace Core.Displays.Interfaces {
    public delegate void MouseMovedDelegate(IPlayerControl caller, ClickInfo i, System.Windows.Forms.MouseEventArgs e);
}
