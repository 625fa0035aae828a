/*
 * Declares a parameterless callback signature used for stepping back.
 */
namespace Core.Displays.Interfaces {
    public delegate void StepBackDelegate();
}
