/*
 * Declares a parameterless callback signature used for taking a snapshot.
 */
namespace Core.Displays.Interfaces {
    public delegate void TakeSnapShotDelegate();
}
