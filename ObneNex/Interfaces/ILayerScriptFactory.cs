/*
 * Describes a layer script by name, description, type and input layers. CreateSettings yields a
 * settings object, which the setup context exposes as Settings and which GetScript takes to build
 * the script.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace ObneNex.Interfaces
{
    public interface ILayerScriptFactory
    {
        string Name { get; }
        string Description { get; }
        LayerScriptType Type { get; }
        LayerScriptInputLayerDescription MainLayer { get; }
        IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers { get; }
        ILayerScript GetScript(ILayerScriptSettings settings);
        ILayerScriptSettings CreateSettings();
        void SetupGUI(ILayerScriptConfigurationGUISetupContext context);
    }
}
