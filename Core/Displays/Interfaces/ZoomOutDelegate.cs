/*
 * Declares a parameterless callback signature used for zooming out.
 */
namespace Core.Displays.Interfaces {
    public delegate void ZoomOutDelegate();
}
