/*
 * Carries the Python source text that IronPython runs against the main layer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Scripts;
using ObneNex.Interfaces;

namespace Core.Layers.Scripting.IronPython
{
    internal class PythonScriptSettings : LayerScriptSettings
    {
        public string Script { get; set; }
    }
}
