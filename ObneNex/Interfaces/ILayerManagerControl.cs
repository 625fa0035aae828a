/*
 * Layer list control that adds data providers, refreshes from a layer manager, and raises export
 * and trash-layer toggle clicks.
 */
using Core.Layers.Interfaces;

namespace ObneNex.Interfaces
{
	public interface ILayerManagerControl
	{
		event LayerExportClickedDelegate LayerExportClicked;
		event ToggleTrashLayersDelegate ToggleTrashLayersClicked;
        void Add(ILayerDataProvider provider);
		void Refresh(ILayerManager manager);
	}
}
