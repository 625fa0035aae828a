/*
 * Holds the layers a script runs on: a main layer, reader and writer lists, and named additional
 * layers. The named layers sit in a mutable dictionary that callers fill through AdditionalLayers
 * and that GetInputLayer reads by name.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Scripts
{
    public class LayerScriptSettings : ILayerScriptSettings
    {
        private readonly Dictionary<String, ILayer> _inputLayers = new Dictionary<string, ILayer>();

        public IDictionary<string, ILayer> AdditionalLayers
        {
            get { return _inputLayers; }
        }

        public ILayer MainLayer { get; set; }

        public IEnumerable<ILayer> Readers { get; set; }

        public IEnumerable<IEditLayer> Writers { get; set; }

        public T GetInputLayer<T>(string name) where T : class, ILayer
        {
            ILayer val;
            // The result is null both when the name is absent and when the stored layer does not
            // implement T.
            return _inputLayers.TryGetValue(name, out val) ? val as T : null;
        }
    }
}
