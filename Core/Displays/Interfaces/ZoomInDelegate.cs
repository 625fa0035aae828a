/*
 * Declares a parameterless callback signature used for zooming in.
 */
namespace Core.Displays.Interfaces {
    public delegate void ZoomInDelegate();
}
