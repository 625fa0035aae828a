/*
 * Signature for turning the color map window on or off.
 */
namespace ObneNex.Interfaces
{
    public delegate void SetColorMapWindowDelegate(bool enable);
}
