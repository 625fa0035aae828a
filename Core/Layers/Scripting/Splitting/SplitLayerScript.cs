/*
 * Splits the features of a source layer into several target layers, one per name in the settings.
 * Init finds each target by name or creates a sketch layer with the source's attribute
 * definitions. It wraps each target in a filtered edit writer that keeps only features matching
 * that layer's name. All those writers sit in one collection writer, which is both the script's
 * Writer and the receiver of Write. Dispose releases them.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Filters;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Readers;
using NetTopologySuite.Features;

namespace Core.Layers.Scripting.Splitting
{
	public class SplitLayerScript : ILayerScript
	{
        #region public Members

        public IFeatureReader Reader { get; private set; }

        /// <summary>
        /// Destination writer.
        /// </summary>
        public IFeatureWriter Writer { get; private set; }

        public override string ToString()
        {
            return "Script::Splitter";
        }
        #endregion

        private SplitLayerScriptSettings _settings;

        private FeatureWriterCollectionWriter _editWriter = new FeatureWriterCollectionWriter();

        public ILayerScriptSettings Settings { get; private set; }

        public SplitLayerScript(ILayerScriptSettings settings)
        {
            Init(settings);
        }

        /// <summary>
        /// Hands every batch to the collection writer, which holds one filtered writer per target
        /// layer.
        /// </summary>
        public void Write(IEnumerable<Feature> features)
		{
            _editWriter.Write(features);
		}

        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged { get { return null; } set { } }

        public EventHandler ScriptCompleted { get { return null; } set { } }

        /// <summary>
        /// Runs from the constructor, so settings must be complete at creation: SplitLayers,
        /// Mediator and SplitType are all read here.
        /// </summary>
        public void Init(ILayerScriptSettings settings)
        {
            this.Settings = settings;

            _settings = (SplitLayerScriptSettings)settings;

            var mediator = _settings.Mediator;
            var splittype = _settings.SplitType;

            foreach (var item in _settings.SplitLayers)
            {
                var Target = (IEditLayer)_settings.Mediator.LayerManager.LayerByName(item);

                // A missing target is created and registered through the layer manager control,
                // then looked up again to obtain it as an IEditLayer.
                if (Target == null)
                {
                    var destination = new Core.Layers.DataProviders.SketchesLayerDataProvider(item, Settings.MainLayer.AttributeDefinitions);
                    mediator.LayerManagerControl.Add(destination);

                    Target = (IEditLayer)_settings.Mediator.LayerManager.LayerByName(item);
                }

                var filter = Create(Target, splittype);

                var w = new EditFeatureFilterWriter(Target, filter);
                w.SetMergeType(EditFeatureWriter.MergeType.ALL);
                _editWriter.Add(w);
            }

            this.Writer = _editWriter;
            this.Reader = ReaderProvider.Get(Settings.MainLayer);
        }

        /// <summary>
        /// The exact type check means subclasses of DefaulStringSplit take the else branch. For
        /// attribute "landuse" and layer "forest", the filter compares "landuse" with "forest".
        /// Other split types build their own filter from the layer name.
        /// </summary>
        private IFeatureFilter Create(IEditLayer layer, ISplitType splittype)
        {
            if (splittype.GetType() == typeof(DefaulStringSplit))
            {
                return new StringEqualsFeatureFilter((splittype as DefaulStringSplit).Attribute, layer.Name);
            }
            else
            {
                return splittype.Filter(layer.Name);
            }
        }

        #region ILayerScript Members


        public EPSG Epsg
        {
            get { return EPSG.UNKOWN; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            if (_editWriter != null)
            {
                _editWriter.Dispose();
            }
        }

        #endregion

        #region IFeatureWriter Members

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
            
        }

        #endregion
    }
}
