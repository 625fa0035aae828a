/*
 * Declares a parameterless callback signature used for the go-to-frame action.
 */
namespace Core.Displays.Interfaces {
    public delegate void GotoFrameDelegate();
}
