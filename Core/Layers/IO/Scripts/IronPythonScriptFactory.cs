/*
 * Exports the Python script type so the composition container can offer it as an update script. It
 * creates empty PythonScriptSettings, hosts the editor that fills them, and builds an IronPython
 * script from them.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using ObneNex.Interfaces;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;


using Core.Layers.Scripting.IronPython;

namespace Core.Layers.IO.Scripts
{
    [Export(typeof(ILayerScriptFactory))]
    public class IronPythonScriptFactory : ILayerScriptFactory
    {
        /// <summary>
        /// Shared by every factory instance; it requires the main layer to be an IEditLayer, which
        /// matches the cast in the IronPython constructor.
        /// </summary>
        internal static readonly LayerScriptInputLayerDescription LayerDescription = new LayerScriptInputLayerDescription("Layer", typeof(IEditLayer));

        public string Name
        {
            get { return "Python"; }
        }

        public string Description
        {
            get { return Name; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE; }
        }

        /// <summary>
        /// Yields nothing: only the main layer is used.
        /// </summary>
        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get { yield break; }
        }

        /// <summary>
        /// The settings should come from CreateSettings, because IronPython casts them to
        /// PythonScriptSettings.
        /// </summary>
        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new IronPython(settings);
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new PythonScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            get { return LayerDescription; }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
            context.AddMainControl(new IronPythonGUI(context.Settings) { Dock = System.Windows.Forms.DockStyle.Fill  });
        }
    }
}
