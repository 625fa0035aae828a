/*
 * Bundles the six collaborators a GL feature layer renderer is built from: layer, selection
 * manager, cursor manager, screen-to-world transformation, tools manager and position provider.
 * The constructor copies each argument unchanged to its settable property, with no null checks.
 */
using Core.Layers.Interfaces;
using ObneNex.Interfaces;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class GLFeatureLayerRendererParameters
    {
        public ILayer Layer { get; set; }
        public IFeatureSelectionManager SelectionManager { get; set; }
        public ICursorManager CursorManager { get; set; }
        public IScreenToWorldTransformation Transformation { get; set; }
        public IToolsManager ToolsManager { get; set; }
        public IPositionProvider PositionProvider { get; set; }

        public GLFeatureLayerRendererParameters(
            ILayer layer,
            IFeatureSelectionManager selectionManager,
            ICursorManager cursorManager,
            IScreenToWorldTransformation screenToWorldTransformation, IToolsManager toolsManager, IPositionProvider positionProvider)
        {
            Layer = layer;
            SelectionManager = selectionManager;
            CursorManager = cursorManager;
            // The screenToWorldTransformation argument is stored under the property name
            // Transformation.
            Transformation = screenToWorldTransformation;
            ToolsManager = toolsManager;
            PositionProvider = positionProvider;
        }
    
    }
}
