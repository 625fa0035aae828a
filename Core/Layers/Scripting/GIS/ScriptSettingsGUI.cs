using System.Windows.Forms;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.GIS
{
    /// <summary>
    /// Edits a script's settings object in a property grid.
    /// </summary>
    public class ScriptSettingsGUI : UserControl
    {
        public PropertyGrid Grid { get; private set; }

        public ScriptSettingsGUI(ILayerScriptSettings settings)
        {
            Grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = settings, ToolbarVisible = false };
            Controls.Add(Grid);
        }
    }

    /// <summary>
    /// The settings editor of the set-theory (GeoScript) script.
    /// </summary>
    public class GeoScriptGUI : ScriptSettingsGUI
    {
        public GeoScriptGUI(ILayerScriptSettings settings) : base(settings)
        {
        }
    }

    /// <summary>
    /// The settings editor of the geometry script.
    /// </summary>
    public class GeometryScriptGUI : ScriptSettingsGUI
    {
        public GeometryScriptGUI(ILayerScriptSettings settings) : base(settings)
        {
        }
    }

    /// <summary>
    /// The settings editor of the height adjustment script.
    /// </summary>
    public class HeightAdjustScriptGUI : ScriptSettingsGUI
    {
        public HeightAdjustScriptGUI(ILayerScriptSettings settings) : base(settings)
        {
        }
    }
}
