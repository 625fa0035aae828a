/*
 * Declares a parameterless callback signature used for going to the end.
 */
namespace Core.Displays.Interfaces {
    public delegate void GotoEndDelegate();
}
