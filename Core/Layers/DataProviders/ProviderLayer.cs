/*
 * Presents an `ILayerDataProvider` as a layer. It takes its name from the provider, forwards the
 * style descriptor, geometry field and configuration to it, and asks the provider to refresh this
 * layer when its configuration changes. It also offers labelers built from the attribute names
 * currently on its features, plus fixed measure labelers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Core.Layers.FeatureLabeling;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Layers.DataProviders
{
    public class ProviderLayer : AbstractLayer, IProviderLayer
    {
        protected ILayerDataProvider _provider;

        public IFeatureLabeler FeatureLabeler { get; set; }

        public ILayerDataProvider DataProvider
        {
            get { return _provider; }
        }

        public XmlDocument StyledLayerDescriptor
        {
            get { return _provider.StyledLayerDescriptor; }
        }

        public override string GeometryFieldName
        {
            get { return _provider.GeometryFieldName; }
        }

        public event EventHandler ConfigurationChanged;

        public ILayerConfiguration Configuration
        {
            get
            {
                if (_provider == null)
                {
                    return null;
                }
                return _provider.Configuration;
            }
        }

        /// <summary>
        /// An empty composite labeler that both constructors assign as the starting
        /// `FeatureLabeler`.
        /// </summary>
        private IFeatureLabeler _featureLabeler
            = new CompositeFeatureLabeler("anno-initial", new List<IFeatureLabeler>());

        /// <summary>
        /// A cached copy of `AvailableLabelers`, rebuilt in `OnLayerInvalidated`.
        /// </summary>
        private List<IFeatureLabeler> _availableLabelers
            = new List<IFeatureLabeler>();

        /// <summary>
        /// Reads `provider.Name` before the body runs, so a null provider throws here.
        /// </summary>
        public ProviderLayer(ILayerDataProvider provider) : base(provider.Name)
        {
            _provider = provider;

            _provider.ConfigurationChanged += _provider_ConfigurationChanged;

            FeatureLabeler = _featureLabeler;
        }

        public ProviderLayer(ILayerDataProvider provider, List<KeyValuePair<string, Type>> schema)
            : base(provider.Name, schema)
        {
            _provider = provider;

            _provider.ConfigurationChanged += _provider_ConfigurationChanged;

            FeatureLabeler = _featureLabeler;
        }

        /// <summary>
        /// The provider re-reads its data into this layer whenever its configuration changes.
        /// </summary>
        private void _provider_ConfigurationChanged(object sender, EventArgs e)
        {
            _provider.Refresh(this);
        }

        protected override void RebuildAttributeDefinitions()
        {
            // Definitions that already exist are kept, so only an empty or null set is rebuilt by
            // the base.
            if (AttributeDefinitions == null || AttributeDefinitions.Count == 0)
            {
                base.RebuildAttributeDefinitions();
            }
        }

        /// <summary>
        /// After this, `Configuration` returns null, but members that read `_provider` directly
        /// throw `NullReferenceException`.
        /// </summary>
        public virtual void Dispose()
        {
            Console.WriteLine("Provider Layer Disposed");
            if (_provider != null)
            {
                _provider.Dispose();
            }
            _provider = null;
        }

        public string GetLabelForFeature(Feature feature)
        {
            return FeatureLabeler?.GetLabelForFeature(feature);
        }

        public IEnumerable<IFeatureLabeler> AvailableLabelers
        {
            get
            {
                // Gives one labeler per distinct attribute name. For example, features with {name,
                // height} and {name} give 2 attribute labelers, plus the 4 fixed ones, making 6.
                // The query is lazy and runs when enumerated.
                var attributeLabelers =
                    FeatureCollection.Features.SelectMany(x => x.Attributes.GetNames()).Distinct()
                        .Select((a) => new AttributeFeatureLabeler(a)).Cast<IFeatureLabeler>();

                return attributeLabelers.Concat(
                    new List<IFeatureLabeler>
                    {
                        new AreaFeatureLabeler(),
                        new LengthFeatureLabeler(),
                        new HeightFeatureLabeler(),
                        new ZAxisFeatureLabeler()
                    });

            }
        }

        protected override void OnLayerInvalidated(ILayer layer)
        {
            // Holds the collection lock while enumerating. If enumeration fails, the previous
            // cached list stays.
            lock (_featureCollectionLock)
            {
                try
                {
                    _availableLabelers = AvailableLabelers.ToList();
                }
                catch (InvalidOperationException ex)
                {
                    //an exception is thrown if  the source collection is modified during enumeration
                    //so we ignore this operation
                    //Current event loop will probably throw again, leading us to retry the labelers.
                }
            }
            base.OnLayerInvalidated(layer);
        }

        /// <summary>
        /// Unlike `Clear`, this neither refreshes the extent nor invalidates the layer.
        /// </summary>
        public void ReplaceFeatures(IEnumerable<Feature> features)
        {
            lock (_featureCollectionLock)
            {
                FeatureCollection.Features.Clear();
                FeatureCollection.Features.AddRange(features);
            }
        }

        public void Refresh()
        {
            _provider.Refresh(this);
        }

        /// <summary>
        /// Refreshes the extent after emptying the collection, then invalidates the layer.
        /// </summary>
        public void Clear()
        {
            _featureCollection.Features.Clear();
            _featureCollection.RefreshExtent();
            Invalidate();
        }
    }
}
