/*
 * Declares a parameterless callback signature used for the play action.
 */
namespace Core.Displays.Interfaces {
    public delegate void PlayDelegate();
}
