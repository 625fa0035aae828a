/*
 * Declares a parameterless callback signature used for stepping forward.
 */
namespace Core.Displays.Interfaces {
    public delegate void StepForwardDelegate();
}
