/*
 * Declares a parameterless callback signature used for the pause action.
 */
namespace Core.Displays.Interfaces {
    public delegate void PauseDelegate();
}
