/*
 * Registers a script that creates a surfaces layer from a standard layer. The factory reports its
 * name, description and EXPORT type, and declares two inputs: a main Source layer and a
 * Destination layer that must be an edit layer. GetScript turns the settings into a
 * SurfacesScript.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces.IO;
using ObneNex.Interfaces;
using Core.Layers.Interfaces;
using GoogleMapsApi;

namespace Core.Layers.Scripting.Surface
{
    /// <summary>
    /// Takes the source layer as main input and a Destination edit layer as an additional input.
    /// </summary>
    public class CopyScriptFactory : ILayerScriptFactory
    {
        public string Name
        {
            get { return "Generate Surfaces"; }
        }

        public string Description
        {
            get { return "Creates a Surfaces layer from a standard layer."; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.EXPORT; }
        }

        /// <summary>
        /// Each call builds a new SurfacesScript around whatever settings object is passed in.
        /// </summary>
        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new SurfacesScript(settings);
        }

        /// <summary>
        /// The sequence yields one extra input, named Destination, typed as IEditLayer.
        /// </summary>
        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get
            {
                yield return new LayerScriptInputLayerDescription("Destination", typeof(IEditLayer));
            }
        }

        public ILayerScriptSettings CreateSettings()
        {
            // Plain layer script settings are used, and SetupGUI adds no configuration panel.
            return new Layers.IO.Scripts.LayerScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            get
            {
                // Each read of MainLayer builds a new description object.
                return new LayerScriptInputLayerDescription("Source");
            }
        }


        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            
        }
    }
}
