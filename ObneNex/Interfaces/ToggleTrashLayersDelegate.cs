/*
 * Signature for a click on the trash-layers toggle, carrying only the sender.
 */
namespace ObneNex.Interfaces
{
	public delegate void ToggleTrashLayersDelegate(object sender);
}
