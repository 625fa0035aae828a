/*
 * Extends the layer list with one layer at a time opened for editing, and builds layers from IO
 * settings. Edit checks that no edit is pending, that the layer is held and that it implements
 * IEditLayer, then stores it and raises EditLayerEvent; the EditLayer getter drops it once the
 * manager no longer holds it. LayerFactory.CreateLayer picks an editable or read-only provider
 * layer to suit the data provider. It then applies the "Labeler" option and enum-valued
 * configuration options, the same keys LayerManager.CopyLayerDetails writes, so saved settings can
 * rebuild a layer.
 */
using System;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using log4net;
using System.Collections.Generic;
using Core.Layers.Types;
using Core.Layers;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Core.Layers.FeatureLabeling;


namespace Core.Controllers.AlsaLia
{
    public class EditLayerManager : LayerManager, IEditLayerManager
    {
        /// <summary>
        /// Raised by Edit after the layer is stored, so handlers that read EditLayer already see
        /// the new layer.
        /// </summary>
        public event LayerManagerEditLayerDelegate EditLayerEvent;

        private static ILog log = LogManager.GetLogger(typeof(EditLayerManager));
        public EditLayerManager()
        {
            if (log.IsDebugEnabled)
                log.Debug("constructor");
        }
        


        public IEditLayer EditLayer
        {
            get
            {
                if (log.IsDebugEnabled)
                    log.Debug("EditLayer Get");
                // A layer the manager no longer holds (replaced by another recording's) is let go.
                if (_editlayer != null && !Contains(_editlayer))
                    _editlayer = null;
                return _editlayer;
            }
        }
        /// <summary>
        /// Edit is the only place that sets this to a layer; the getter resets it to null when that
        /// layer has left the manager.
        /// </summary>
        IEditLayer _editlayer = null; 
    
        // start editing a layer
        // this can only be the case with one layer at a time
        public IEditLayer Edit(ILayer layer)
        {
            if (log.IsDebugEnabled)
                log.Debug("Edit");

            // Checked before membership and type, so a pending edit is reported first.
            if (_editlayer != null)
            {
                throw new InvalidOperationException("please commit or rollback the previous layer");
            }

            if (!Contains(layer))
            {
                throw new InvalidOperationException("please use a layer from the layermanager");
            }

            // Being held is not enough: the layer must also implement IEditLayer, otherwise
            // NotSupportedException is thrown and _editlayer stays unchanged.
            IEditLayer newlayer = layer as IEditLayer;
            if (newlayer == null)
            {
                throw new NotSupportedException(layer.GetType().FullName + " does not implement: " + typeof(IEditLayer).FullName);
            }

            _editlayer = newlayer;
            
            if (EditLayerEvent != null)
            {
                EditLayerEvent(this, newlayer);
            }

            return _editlayer;
        }
    }

    /// <summary>
    /// Holds the manager only to pass it to LayerDataProviderFactory.Get, which builds the data
    /// provider for each settings object.
    /// </summary>
    class LayerFactory : ILayerFactory
    {
        private readonly ILayerManager _layerManager;

        public LayerFactory(ILayerManager layerManager)
        {
            _layerManager = layerManager;
        }

        public ILayer CreateLayer(ILayerIOSettings settings)
        {
            ILayerDataProvider dataProvider = LayerDataProviderFactory.Get(_layerManager, settings);
            var dataProviderAttributeDefinition = dataProvider as IHasAttributeDefinitions;

            // Four cases: an editable provider gives an EditProviderLayer and any other provider a
            // ProviderLayer, and each receives the provider's attribute definitions when the
            // provider exposes them.
            IProviderLayer layer = null; 
            var editableLayer = dataProvider as IEditLayerDataProvider;
            if (editableLayer != null)
            {
                if (dataProviderAttributeDefinition != null)
                {
                    layer = new EditProviderLayer(editableLayer, dataProviderAttributeDefinition.AttributeDefinitions);
                    
                }
                else
                {
                    layer = new EditProviderLayer(editableLayer);
                }
            }
            else
            {
                if (dataProviderAttributeDefinition != null)
                {
                    layer = new ProviderLayer(dataProvider, dataProviderAttributeDefinition.AttributeDefinitions);
                    
                }
                else
                {
                    layer = new ProviderLayer(dataProvider);
                }
            }

            // refresh to get AvailableLabelers
            if (dataProvider is RasterDataProvider)
            {
                layer.Refresh();
            }

            // set labeling
            if (layer != null && settings.Options.ContainsKey("Labeler"))
            {
                // Refreshed again so AvailableLabelers is filled for any provider type. The option
                // text is split on ';' and labelers are matched by exact name; for example,
                // "Roads;Names" against available [Names, Roads, Other] gives a composite named
                // "Names;Roads", in the available order. With no match the layer keeps its
                // labeler.
                layer.Refresh();
                var labelingLayer = layer as ILabelingLayer;
                string[] labels = settings.Options["Labeler"].Split(';');
                var result = labelingLayer.AvailableLabelers.Where(x => labels.Contains(x.Name));
                if (result.Any())
                {
                    labelingLayer.FeatureLabeler = new CompositeFeatureLabeler(string.Join(";", result.Select(x =>x.Name)), result);    
                }


            }

            // set configuration
            if (layer is IConfigurableLayer)
            {
                layer.Refresh();
                var configurableLayer = layer as IConfigurableLayer;
                if (configurableLayer.Configuration != null)
                {
                    // see: http://stackoverflow.com/a/2781090
                    Type layerConfigurationType = configurableLayer.Configuration.GetType();
                    // Only public instance properties declared on the configuration's own type are
                    // read, each keyed by its Display name or, without one, its property name.
                    // Only enum properties are set, and Enum.Parse throws on text that names no
                    // member.
                    foreach (var layerProperty in layerConfigurationType.GetProperties(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public))
                    {
                        var displayAttribute = layerProperty.GetCustomAttributes(typeof (DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;
                        string optionName = displayAttribute != null ? displayAttribute.Name : layerProperty.Name;
                        if (settings.Options.ContainsKey(optionName))
                        {
                            if (layerProperty.PropertyType.IsEnum)
                            {
                                layerProperty.SetValue(configurableLayer.Configuration, Enum.Parse(layerProperty.PropertyType, settings.Options[optionName]));
                            }

                        }
                    }
                }
            }

            return layer;
        }

        public ILayer CreateLayer(string path)
        {
            return CreateLayer(CreateSettings(path));
        }

        public ILayerIOSettings CreateSettings(string path)
        {
            // The path is the only option, stored as the connection string, so CreateLayer finds
            // no labeler or configuration options to apply.
            var settings = new Dictionary<string, string> { { Constants.ConnectionString, path } };
            return new LayerIOSettings(settings);
        }
    }
}
