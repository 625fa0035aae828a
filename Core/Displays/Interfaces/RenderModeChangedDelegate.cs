/*
 * Declares a callback signature that delivers the new RenderMode value.
 */
using Core.Views.Interfaces;

namespace Core.Displays.Interfaces {
    public delegate void RenderModeChangedDelegate(RenderMode newRenderMode);
}
