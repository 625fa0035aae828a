/*
 * Declares a parameterless callback signature used for the home action.
 */
namespace Core.Displays.Interfaces {
    public delegate void HomeDelegate();
}
