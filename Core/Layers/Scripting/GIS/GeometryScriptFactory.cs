/*
 * A factory exported for composition describes "Geometry Scripting". It declares a "Source" main
 * layer and an editable "Destination" layer that GeometryScript.Init looks up by that exact name.
 * CreateSettings returns GeometryScriptSettings, which GeometryScript casts to. SetupGUI docks a
 * GeometryScriptGUI over the same settings object.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using ObneNex.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Core.Layers.Scripting.GIS
{
    [Export(typeof(ILayerScriptFactory))]
    public class GeometryScriptFactory : ILayerScriptFactory
    {
        #region ILayerScriptFactory Members

        public string Name
        {
            get { return "Geometry Scripting"; }
        }

        public string Description
        {
            get { return "Alows the user to at geometries to a layer"; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE; }
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new GeometryScript(settings);
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get
            {
                yield return new LayerScriptInputLayerDescription("Destination", typeof(Core.Layers.Interfaces.IEditLayer));
            }
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new GeometryScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            // No layer type is given, unlike the IEditLayer required for "Destination".
            get { return new LayerScriptInputLayerDescription("Source"); }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            context.AddMainControl(new GeometryScriptGUI(context.Settings) { Dock = System.Windows.Forms.DockStyle.Fill });
        }
        #endregion
    }
}
