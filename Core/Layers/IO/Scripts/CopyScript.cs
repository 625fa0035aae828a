/*
 * Clones features by reading the main "Source" layer and writing each batch into the edit layer
 * supplied as the "Destination" additional layer. A MEF-exported factory named "Clone" creates the
 * script. The script acts as its own Writer and forwards every batch to an EditFeatureWriter set
 * to merge all attributes, so source attributes are copied even when the destination does not
 * define them. Disposing the script asks an IAbstractLayer destination to rebuild its attribute
 * definitions, then disposes the edit writer, which commits the layer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Core.Layers.IO.Scripts
{
    [ExportAttribute(typeof(ILayerScriptFactory))]
    class CopyScriptFactory : ILayerScriptFactory
    {
        public string Name
        {
            get { return "Clone"; }
        }

        public string Description
        {
            get { return "Clones the features."; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE;}
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            return new CopyScript(settings);
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get
            {
                // Init looks up this name, so the destination has to be registered in the settings
                // under exactly "Destination".
                yield return new LayerScriptInputLayerDescription("Destination", typeof(IEditLayer));
            }
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new LayerScriptSettings();
        }


        public LayerScriptInputLayerDescription MainLayer
        {
            get
            {
               return new LayerScriptInputLayerDescription("Source");
            }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
        }
    }


    public class CopyScript : ILayerScript, IFeatureWriter, IDisposable
    {
        private EditFeatureWriter _editWriter;

        public IFeatureReader Reader { get; private set; }
        public IFeatureWriter Writer { get; private set; }

        public override string ToString()
        {
            return "Script::Copier";
        }


        public void Write(IEnumerable<Feature> features)
        {
            _editWriter.Write(features);
        }

        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged
        {
            get 
            {
                return null;
            }
            set
            {
            }
        }

        public EventHandler ScriptCompleted
        {
            get 
            { 
                return null;
            }
            set
            {
            }
        }

        public void Init(ILayerScriptSettings settings)
        {
            Settings = settings;
            // GetInputLayer returns null when "Destination" is missing or is not an IEditLayer.
            // The EditFeatureWriter constructor then throws ArgumentNullException, so the
            // CopyScript constructor fails.
            _editWriter = new EditFeatureWriter(settings.GetInputLayer<IEditLayer>("Destination"));

            // ALL copies every source attribute, not just those the destination defines. With the
            // default HOMOGENEOUS, attributes unknown to the destination would be dropped.
            _editWriter.SetMergeType(EditFeatureWriter.MergeType.ALL);
            // Because the script is its own Writer, callers writing through Writer reach Write
            // below, which hands each batch to _editWriter.
            Writer = this;
            Reader = ReaderProvider.Get(Settings.MainLayer);
        }

        public void Dispose()
        {
            if (_editWriter != null)
            {
                // The definitions are rebuilt before _editWriter.Dispose commits the layer, so
                // attributes added by the ALL merge are covered.
                if (_editWriter.Layer is IAbstractLayer) 
                {
                    ((_editWriter.Layer as IAbstractLayer)).ForceRebuildAttributeDefinitions();
                }
                _editWriter.Dispose();
            }
        }

        public ILayerScriptSettings Settings { get; private set; }

        public CopyScript(ILayerScriptSettings settings)
        {
            Init(settings);
        }

        /// <summary>
        /// A fixed WGS84 is reported whatever the destination layer's projection.
        /// </summary>
        public EPSG Epsg
        {
            get { return EPSG.WGS84; }
        }

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
        }
    }
}
