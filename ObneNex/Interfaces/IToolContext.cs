/*
 * Bundle of the services a tool needs: selection, cursors, position, screen-to-world mapping,
 * feature picking, layers, options, navigation and the tools manager itself. Every service is
 * exposed read-only.
 */
using Core.Layers.Interfaces;
using ObneNex.Interfaces;

namespace ObneNex.Interfaces
{
	public interface IToolContext
	{
		IFeatureSelectionManager SelectionManager { get; }
		ICursorManager CursorManager { get; }
		IPositionProvider PositionProvider { get; }
		IScreenToWorldTransformation ScreenToWorldTransformation { get; }
		IScreenToFeaturesProvider ScreenToFeaturesProvider { get; }
		ILayerManager LayerManager { get; }
		IInMeterOptionsProvider OptionsProvider { get; }
		IScreenToWorldTransformationManager ScreenToWorldTransformationManager { get; }
		INavigationManager NavigationManager { get; }
		IToolsManager ToolsManager { get; }
	}
}
