/*
 * Declares a parameterless callback signature used for reverse play.
 */
namespace Core.Displays.Interfaces {
    public delegate void ReversePlayDelegate();
}
