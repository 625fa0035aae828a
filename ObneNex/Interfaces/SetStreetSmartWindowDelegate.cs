/*
 * Signature taking a flag that enables or disables a window.
 */
namespace ObneNex.Interfaces
{
	public delegate void SetStreetSmartWindowDelegate(bool enable);
}
