/*
 * Declares a callback signature that receives one boolean enable flag.
 */
namespace Core.Displays.Interfaces {
    public delegate void AudioEnabledChangedDelegate(bool enable);
}
