/*
 * Declares a parameterless callback signature used for saving an equirectangle.
 */
namespace Core.Displays.Interfaces {
    public delegate void SaveEquirectangleDelegate();
}
