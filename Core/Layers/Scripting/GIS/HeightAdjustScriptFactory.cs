/*
 * Exports through MEF a factory for an update script. The script takes an editable main layer and
 * one additional source layer. The factory creates HeightAdjustScriptSettings and
 * HeightAdjustScript instances and fills the configuration GUI.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using ObneNex.Interfaces;
using System.Windows.Forms;

namespace Core.Layers.Scripting.GIS
{
    [Export(typeof(ILayerScriptFactory))]
    public class HeightAdjustScriptFactory : ILayerScriptFactory
    {
        public string Name
        {
            get { return "Height (Z-axis) adjusment."; }
        }

        public string Description
        {
            get { return Name; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE; }
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get
            {
                // Exactly one additional layer is requested, and it may be any ILayer.
                yield return new LayerScriptInputLayerDescription("source (height) layer ", typeof(ILayer));
            }
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new HeightAdjustScript(settings);
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new HeightAdjustScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            get
            {
                // The main layer must be an IEditLayer, since it is the layer the script updates.
                return new LayerScriptInputLayerDescription("update layer.", typeof(IEditLayer));
            }
        }


        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            // The GUI gets the context's settings and docks to fill the available space.
            context.AddMainControl(new HeightAdjustScriptGUI(context.Settings) { Dock = DockStyle.Fill });
        }

    }

}
