/*
 * Declares a callback signature that carries the view mode as a string.
 */
namespace Core.Displays.Interfaces {
    public delegate void ViewModeChangedDelegate(string mode);
}
