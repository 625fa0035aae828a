/*
 * Declares a parameterless callback signature used for going to the start.
 */
namespace Core.Displays.Interfaces {
    public delegate void GotoStartDelegate();
}
