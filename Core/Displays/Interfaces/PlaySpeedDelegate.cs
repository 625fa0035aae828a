/*
 * Declares a callback signature that carries a playback speed as a double.
 */
namespace Core.Displays.Interfaces {
    public delegate void PlaySpeedDelegate(double speed);
}
