/*
 * Holds the settings of the split script and exports a factory for it. The factory creates empty
 * settings and hosts the configuration control, which receives the whole setup context. It then
 * builds a SplitLayerScript whose constructor reads the settings at once.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using ObneNex.Interfaces;

namespace Core.Layers.Scripting.Splitting
{
	public class SplitLayerScriptSettings : Core.Layers.IO.Scripts.LayerScriptSettings
	{
        /// <summary>
        /// Names of the target layers; a null list makes SplitLayerScript.Init throw when it
        /// enumerates it.
        /// </summary>
        public List<string> SplitLayers { get; set; }

        /// <summary>
        /// Used to look up target layers by name and to add any that are missing.
        /// </summary>
        public IMediator Mediator { get; set; }

        public ISplitType SplitType { get; set; }
	}

    [Export(typeof(ILayerScriptFactory))]
    public class SplitLayerScriptFactory : ILayerScriptFactory
    {
        public string Name
        {
            get { return "Split Layer"; }
        }

        public string Description
        {
            get { return "Alows the user to divide the layer in multiple sub-layers."; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE; }
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new SplitLayerScript(settings);
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            // Returns a new empty list: no layers beyond the source are requested.
            get { return new List<LayerScriptInputLayerDescription>(); }
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new SplitLayerScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            // Built anew on each read and given no layer type, unlike the Python factory's
            // description.
            get { return new LayerScriptInputLayerDescription("Source"); }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            context.AddMainControl(new SplitLayerScriptGUI(context) { Dock = System.Windows.Forms.DockStyle.Fill });
        }
    }
}
