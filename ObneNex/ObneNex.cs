/*
 * Declares a callback type that takes one flag for showing or hiding camera controls.
 */
namespace ObneNex
{
    public delegate void ShowCameraControlsDelegate(bool show);
}
