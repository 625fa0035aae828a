/*
 * Bundles the services that tools need. Four are passed to the constructor. The members marked
 * [Inject] are filled by Ninject property injection after construction, so they are still null
 * inside the constructor.
 */
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using Ninject;


namespace ObneNex.Tools
{
    internal class ToolContext : IToolContext
    {


        [Inject]
        public IFeatureSelectionManager SelectionManager { get; set; }

        [Inject]
        public ICursorManager CursorManager { get; set; }

        [Inject]
        public IPositionProvider PositionProvider { get; set; }

        /// <summary>
        /// These four have no [Inject] and rely on the constructor; their public setters still let
        /// them be replaced later.
        /// </summary>
        public IScreenToFeaturesProvider ScreenToFeaturesProvider { get; set; }

        public ILayerManager LayerManager { get; set;}

        public IInMeterOptionsProvider OptionsProvider { get; set;}

        public INavigationManager NavigationManager { get; set;}

        [Inject]
        public IScreenToWorldTransformationManager ScreenToWorldTransformationManager { get; set;}

        [Inject]
        public IScreenToWorldTransformation ScreenToWorldTransformation { get; set; }

        [Inject]
        public IToolsManager ToolsManager { get; set; }

        public ToolContext(
            ILayerManager layerManager,
            IInMeterOptionsProvider optionsProvider,
            IScreenToFeaturesProvider screenToFeaturesProvider,
            INavigationManager navigationManager) {

                LayerManager = layerManager;
                OptionsProvider = optionsProvider;
                ScreenToFeaturesProvider = screenToFeaturesProvider;
                NavigationManager = navigationManager;
        }
    }
}
