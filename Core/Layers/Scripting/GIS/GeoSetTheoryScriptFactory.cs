/*
 * A factory exported for composition describes the "Geo Scripting" script. It takes an editable
 * main layer, "Geometries A", and any layer as "Geometries B". It supplies GeoScriptSettings as
 * the settings object and fills the configuration area with a GeoScriptGUI bound to those
 * settings. GetScript hands the settings to a GeoScript.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using ObneNex.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Forms;
using Telviren.SDK;
using Core.Utils.Gis;

namespace Core.Layers.Scripting.GIS
{
    [Export(typeof(ILayerScriptFactory))]
    public class GeoSetTheoryScriptFactory : ILayerScriptFactory
    {

        #region ILayerScriptFactory Members

        public string Name
        {
            get { return "Geo Scripting"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public LayerScriptType Type
        {
            // default(LayerScriptType) is the enum's zero value, whichever member that is.
            get { return default(LayerScriptType); }
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get{
                // The iterator builds a fresh description on each enumeration, and any ILayer is
                // accepted for "Geometries B".
                yield return new LayerScriptInputLayerDescription("Geometries B", typeof(Core.Layers.Interfaces.ILayer));
            }
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new GeoScript(settings);
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new GeoScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            get { return new LayerScriptInputLayerDescription("Geometries A", typeof(Core.Layers.Interfaces.IEditLayer)); }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            // The GUI receives the context's settings object and docks to fill the main control
            // area.
            context.AddMainControl(new GeoScriptGUI(context.Settings) { Dock = System.Windows.Forms.DockStyle.Fill });
        }
        #endregion
    }
}
