/*
 * Notification carrying the name of the newly selected base layer.
 */
namespace ObneNex.Interfaces
{
	public delegate void BaseLayerChangedDelegate(string baselayername);
}
