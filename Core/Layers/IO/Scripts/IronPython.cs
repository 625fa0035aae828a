/*
 * Runs a user-written Python script against the features of one edit layer through an
 * IronPythonBuilder. The constructor wraps the main layer in an EditFeatureWriter and makes the
 * script its own Writer. Write ignores the features passed to it. The script runs only when
 * Dispose calls ScriptScope, on the layer's own feature collection. After it runs, attribute
 * definitions are rebuilt and the edit writer is disposed.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Scripts
{
    public class IronPython : ILayerScript
    {
        private EditFeatureWriter _editWriter;

        private readonly Core.Layers.Scripting.IronPython.PythonScriptSettings _settings;

        public ILayerScriptSettings Settings { get { return _settings; } }

        private System.Threading.ManualResetEvent _wait = new System.Threading.ManualResetEvent(false);

        public IronPython(ILayerScriptSettings settings)
        {
            // The settings must be a PythonScriptSettings and the main layer an IEditLayer;
            // otherwise these casts throw InvalidCastException.
            _settings = (Core.Layers.Scripting.IronPython.PythonScriptSettings)settings;
            _editWriter = new EditFeatureWriter((IEditLayer)settings.MainLayer);
            _editWriter.SetMergeType(EditFeatureWriter.MergeType.ALL);
            Writer = this;
            Reader = ReaderProvider.Get(settings.MainLayer);
        }

        public void Write(System.Collections.Generic.IEnumerable<NetTopologySuite.Features.Feature> features)
        {

        }

        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged { get { return null; } set { } }

        public EventHandler ScriptCompleted { get { return null; } set { } }

        /// <summary>
        /// Builds a one-script interpreter session and runs it over the live feature list of the
        /// wrapped layer. The wait handle is set before the result is checked, so it is released on
        /// failure too. A failed run surfaces as a plain Exception carrying the text of the
        /// script's exception.
        /// </summary>
        public void ScriptScope()
        {
            var builder = new Core.Layers.Scripting.IronPython.IronPythonBuilder();
            builder.AppendLineCode(_settings.Script);

            var result = builder.Execute(_editWriter.Layer.FeatureCollection.Features);
            _wait.Set();

            if (!result.Succes)
            {
                throw new Exception(result.Exception.ToString());
            }
        }

        public EPSG Epsg
        {
            get { return EPSG.UNKOWN; }
        }

        #region IDisposable Members

        /// <summary>
        /// If the script fails, the exception leaves Dispose at this call, so the rebuild and the
        /// writer disposal below are skipped.
        /// </summary>
        public void Dispose()
        {
            if (_editWriter != null)
            {
                ScriptScope();
                _wait.WaitOne();

                // Rebuilding happens after the script, so the definitions match the features as
                // the script left them, but only for layers that also implement IAbstractLayer.
                if (_editWriter.Layer is Core.Layers.Interfaces.IAbstractLayer)
                {
                    (_editWriter.Layer as Core.Layers.Interfaces.IAbstractLayer).ForceRebuildAttributeDefinitions();
                }

                _editWriter.Dispose();
            }
        }

        #endregion

        public override string ToString()
        {
            return "Script::Python";
        }

        #region IFeatureWriter Members

        public IFeatureReader Reader { get; private set; }

        public IFeatureWriter Writer { get; private set; }

        #endregion

        #region IFeatureWriter Members

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
            
        }

        #endregion
    }
}
