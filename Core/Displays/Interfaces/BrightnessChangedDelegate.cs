/*
 * Declares a callback signature that carries a brightness value with minimum and maximum colour
 * bounds.
 */
namespace Core.Displays.Interfaces {
    public delegate void BrightnessChangedDelegate(double brightness, double colourMin, double colourMax);
}
