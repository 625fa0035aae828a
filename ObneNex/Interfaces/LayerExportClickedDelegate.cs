/*
 * Handler signature for a request to export the given layer.
 */
using Core.Layers.Interfaces;

namespace ObneNex.Interfaces
{
	public delegate void LayerExportClickedDelegate(object sender, ILayer layer);
}
