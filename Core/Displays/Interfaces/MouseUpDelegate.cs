/*
 * Declares a mouse-up callback with the caller, ClickInfo, an OpenTK world position and the
 * WinForms mouse arguments.
 */
using Core.Utils.Types;
using OpenTK;

namespace Core.Displays.Interfaces {
    public delegate void MouseUpDelegate(IPlayerControl caller, ClickInfo i, Vector3 WorldPosition, System.Windows.Forms.MouseEventArgs e);
}
