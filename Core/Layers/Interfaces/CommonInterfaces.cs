/*
 * Declares the layer model contracts used across the core. These cover layers with their feature
 * collections and change events, layer managers that add, select and edit layers, and renderer
 * managers that hand out renderers per provider behind a lock. EPSG and EPSG_LIST link projection
 * identifiers to numeric SRIDs, in the same EPSG type that projection transform providers and
 * feature readers and writers use. FeatureCollection holds a feature list with a cached extent,
 * which is recomputed only in its constructors and in RefreshExtent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using System.Xml;

using NetTopologySuite.Features;

using GeoAPI.Geometries;

using Core.Utils.Types;

namespace Core.Layers.Interfaces
{
    /// <summary>
    /// Raised with the layer whose state changed; ILayer.LayerChangedEvent and
    /// ILayerRendererProvider.CursorLayerChanged both use this signature.
    /// </summary>
    public delegate void LayerChangedDelegate(ILayer layer);
    /// <summary>
    /// Carries the layer together with the list of features selected in it.
    /// </summary>
    public delegate void FeatureSelectedDelegate(ILayer layer, List<Feature> features);

    /// <summary>
    /// Visible and Interactive are separate flags, and SetOption and ClearOption take an option
    /// name of the same string key type as the Options map; being IDisposable, a renderer can be
    /// scoped with a using block.
    /// </summary>
    public interface IRenderer : IDisposable
    {
        bool Visible { get; set; }

        bool Interactive { get; set; }

        Dictionary<string, object> Options { get; set; }
        void UpdateRenderParameters();

        void SetOption(string option, object value);

        void ClearOption(string option);
    }

    /// <summary>
    /// A renderer bound to one layer; ILayerRendererProvider.Create returns a sequence of these and
    /// Destroy takes one back.
    /// </summary>
    public interface ILayerRenderer : IRenderer
    {
        ILayer Layer { get; }
    }

    /// <summary>
    /// Read-only view of a layer: its features come through FeatureCollection, and
    /// AttributeDefinitions lists attribute names with their .NET types as ordered name/type pairs.
    /// </summary>
    public interface ILayer
    {
        event LayerChangedDelegate LayerChangedEvent;

        bool FeaturesSelectable { get; }

        string Name { get; }

        string GeometryFieldName { get; }

        bool AcceptsNewFeatures { get; }

        List<KeyValuePair<string, Type>> AttributeDefinitions { get; }

        FeatureCollection FeatureCollection { get; }
        void Invalidate();

        bool Hidden { get; }
    }


    /// <summary>
    /// Adds a way to make a layer rebuild its AttributeDefinitions on demand.
    /// </summary>
    public interface IAbstractLayer : ILayer {
        void ForceRebuildAttributeDefinitions();
    }

    /// <summary>
    /// Layer backed by a data provider and styled by a Styled Layer Descriptor XML document; Clear,
    /// Refresh and ReplaceFeatures act on its features, the last taking a whole new sequence, and
    /// labeling comes from ILabelingLayer.
    /// </summary>
    public interface IProviderLayer : ILabelingLayer
    {
        Interfaces.ILayerDataProvider DataProvider { get; }
        XmlDocument StyledLayerDescriptor { get; }

        void Clear();

        void Refresh();

        void ReplaceFeatures(IEnumerable<Feature> features);
    }

    public interface IConfigurableLayer : ILayer
    {
        ILayerConfiguration Configuration { get; }
    }

    /// <summary>
    /// Explicit values fix each member's integer; UNKNOWN is 9 and sits between other kinds rather
    /// than last, so new kinds continue after FLIGHTPATHLAYER = 15 without shifting existing
    /// numbers.
    /// </summary>
    public enum LayerType
    {
        CAMERAPOSEPATH = 0,
        TRAVELPATH = 1, //travelpath
        SIMPLIFIEDTRAVELPATH = 2, //travelpath
        ANNOTATIONLAYER = 3,
        CURSORLAYER = 4,
        PROVIDERLAYER = 5,
        HORUSPROJECT = 6,
        NMEALAYER = 7,
        MODEL3DLAYER = 8,
        UNKNOWN = 9,
        NCLICKLAYER = 10,
        MEASUREMENTLAYER = 11,
        SURFACELAYER = 12,
        ORTHONORMALIZATIONLAYER = 13,
        RASTERLAYER = 14,
        FLIGHTPATHLAYER = 15
    }

    /// <summary>
    /// Manager events pass the manager that raised them together with the layer concerned; the edit
    /// variant passes an IEditLayer instead.
    /// </summary>
    public delegate void LayerManagerLayerAddedDelegate(ILayerManager layermanager, ILayer layer);
    public delegate void LayerManagerLayerRemovedDelegate(ILayerManager layermanager, ILayer layer);
    public delegate void LayerManagerEditLayerDelegate(ILayerManager layermanager, IEditLayer layer);
    public delegate void LayerManagerLayerSelectedDelegate(ILayerManager layermanager, ILayer layer);

    public delegate void LayersGPSInfoDelegate(SerializebleGPSInfo info);

    /// <summary>
    /// Keeps a set of layers and one Selected layer; Add, Insert and InsertFromFile bring layers
    /// in, the latter two returning the created ILayer, and Remove reports through its bool whether
    /// it took effect.
    /// </summary>
    public interface ILayerManager
    {
        event LayerManagerLayerAddedDelegate LayerAddedEvent;
        event LayerManagerLayerRemovedDelegate LayerRemovedEvent;
        event LayerManagerLayerSelectedDelegate LayerSelected;

        ILayerFactory LayerFactory { get; }

        ILayer Selected { get; }

        void RefreshDynamicLayers();

        void Replace(ILayer layer);

        List<ILayer> CopyLayers();

        List<ILayerDetails> CopyLayerDetails();

        ILayer LayerByName(string layername);

        void Select(ILayer layer);

        void Deselect(ILayer layer);

        void Clear();

        void Add(ILayer layer);

        void Add(ILayer layer, ILayerIOSettings settings);

        ILayer Insert(ILayerIOSettings layerSettings);

        ILayer InsertFromFile(string path);

        bool Remove(ILayer layer);
    }

    /// <summary>
    /// Extends the manager with a single EditLayer: Edit takes an ordinary layer and returns an
    /// IEditLayer, and EditLayerEvent passes that edit layer on.
    /// </summary>
    public interface IEditLayerManager : ILayerManager
    {
        event LayerManagerEditLayerDelegate EditLayerEvent;

        IEditLayer EditLayer { get; }

        IEditLayer Edit(ILayer editlayer);
    }


    /// <summary>
    /// Tracks renderers per renderer provider; Get and TryGet return an
    /// ILockedLayerRendererCollection rather than the renderers themselves, so access goes through
    /// that lock.
    /// </summary>
    public interface ILayerRendererManager
    {
        void Add(ILayerRendererProvider provider);

        void Add(ILayer layer);

        void Add(ILayerRendererProvider provider, IRenderer renderer);

        /// <summary>
        /// Takes the manager as well as the layer, matching LayerManagerLayerRemovedDelegate, so
        /// this method can be attached directly to ILayerManager.LayerRemovedEvent.
        /// </summary>
        void Remove(ILayerManager manager, ILayer layer);

        void Delete(ILayer layer);

        IEnumerable<IRenderer> Renderers { get; }

        IEnumerable<ILayerRendererProvider> Providers { get; }

        /// <summary>
        /// Try get a locked renderer to work with the provided provider response
        /// null if unable to get lock
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        ILockedLayerRendererCollection TryGet(ILayerRendererProvider provider);

        /// <summary>
        /// Try getting a locked renderer of the provided provider response
        /// blocks if a lock cannot be gotten
        /// </summary>
        /// <param name="provider"></param>
        /// <returns></returns>
        ILockedLayerRendererCollection Get(ILayerRendererProvider provider);

        ILockedLayerRendererCollection Get(ILayer layer);
    }

    /// <summary>
    /// Returned by Get and TryGet; being IDisposable, it can be held in a using block so that
    /// Dispose runs on every exit path, exceptions included.
    /// </summary>
    public interface ILockedLayerRendererCollection : IDisposable
    {
        IEnumerable<IRenderer> Renderers { get; }
    }

    public delegate void MeasurementCompleteDelegate();

    /// <summary>
    /// Per-provider renderer list with its own lock; Lock returns nothing while TryGetLock returns
    /// a bool, so only TryGetLock lets a caller learn whether the lock was taken.
    /// </summary>
    public interface ILayerRenderProviderEntry
    {
        List<IRenderer> Entries { get; }

        void Lock();

        bool TryGetLock();

        void ReleaseLock();
    }

    /// <summary>
    /// Resolver and Manager are settable, so they can be wired after construction; the edit events
    /// carry the edit layer and IEditFeature, as declared by FeatureNew, FeatureSave and
    /// FeatureCancel.
    /// </summary>
    public interface ILayerRendererProvider
    {
        ILayerResolver Resolver { get; set; }

        ILayerRendererManager Manager { get; set; }

        /// <summary>
        /// Try to get a collection of renderers for a predefined number of tries
        /// </summary>
        /// <returns>lockable instance of an locked collection of renderers</returns>
        /// <exception cref="Exceptions.LockExpiredException">the acquired lock expires and is aborted</exception>
        ILockedLayerRendererCollection Get();

        /// <summary>
        /// Try to get a collection of renderers for a predefined number of tries
        /// </summary>
        /// <returns>lockable instance of an locked collection of renderers</returns>
        /// <exception cref="Exceptions.UnableToLockException">unable to gain a lock a given amount of tries</exception>
        /// <exception cref="Exceptions.AcceptTimeoutException">unable to receive a lock a given amount of time</exception>
        ILockedLayerRendererCollection TryGet();

        void OnMeasurementCompleted();

        void OnCollectionChanged();

        IEnumerable<ILayerRenderer> Create(ILayer layer);

        void Destroy(ILayerRenderer layer);

        void SetGPSInfo(SerializebleGPSInfo gps);

        event FeatureDoubleClickedDelegate RendererFeatureDoubleClicked;

        event FeatureClickedDelegate RendererAnnotationClicked;

        event FeatureClickedDelegate NMEAPointClicked;

        event FeatureClickedDelegate RendererTravelpathClicked;

        event LayersGPSInfoDelegate GPSInfoEvent;

        event FeatureNew NewFeature;

        event FeatureSave SaveFeature;

        event FeatureCancel CancelFeature;

        event CollectionChanged CollectionChanged;

        event LayerChangedDelegate CursorLayerChanged;
    }

    public interface ILayerResolver
    {
        LayerType Resolve(ILayer layer);
    }


    /// <summary>
    /// Enumerates all the available transform projections
    /// </summary>
    public enum EPSG
    {
        /// <summary>
        /// As value 0 this is the enum default, so an uninitialized EPSG field reads as UNKOWN;
        /// EPSG_LIST also returns it for SRIDs it has no pair for.
        /// </summary>
        UNKOWN = 0,
        WGS84 = 1,
        RD = 2,
        ECEF = 3,
        /// <summary>
        /// Web (spherical) Mercator, EPSG 3857.
        /// </summary>
        SPHERICAL_MERCATOR = 4
    }

    /// <summary>
    /// Maps EPSG members to numeric SRIDs in both directions through Entry; for example,
    /// EPSG_LIST.Entry[4326] gives EPSG.WGS84 and EPSG_LIST.Entry[EPSG.RD] gives 28992.
    /// </summary>
    public static class EPSG_LIST
    {
        //This is a very inefficient way of handling this.

        private static List<Tuple<EPSG, int>> LIST = new List<Tuple<EPSG, int>>
        {
            new Tuple<EPSG, int>(EPSG.RD, 28992),
            new Tuple<EPSG, int>(EPSG.WGS84,4326),
            new Tuple<EPSG, int>(EPSG.ECEF,6500),
            new Tuple<EPSG, int>(EPSG.SPHERICAL_MERCATOR,3857)
        };

        private static EPSG_LISTPropertyIndexer Indexer;

        /// <summary>
        /// Entry indexer of hope
        /// </summary>
        public static EPSG_LISTPropertyIndexer Entry
        {
            // ?? assigns only while the field is still null, so the first read creates the indexer
            // and every later read returns that same instance.
            get { return Indexer ?? (Indexer = new EPSG_LISTPropertyIndexer()); }
        }

        /// <summary>
        /// Local property indexer allowing for shorthand syntax of porckiness
        /// </summary>
        public sealed class EPSG_LISTPropertyIndexer
        {
            /// <summary>
            /// Linear search for the first pair with this SRID; FirstOrDefault yields null when
            /// none matches, ?. carries that null through and ?? turns it into UNKOWN, so any
            /// unlisted SRID gives UNKOWN.
            /// </summary>
            public EPSG this[int srid]
            {
                get { return LIST.Where(x => x.Item2.Equals(srid)).FirstOrDefault()?.Item1 ?? EPSG.UNKOWN; }
            }

            /// <summary>
            /// Reverse lookup; UNKOWN has no pair in the list, so Entry[EPSG.UNKOWN], like any
            /// other unlisted member, gives 0.
            /// </summary>
            public int this[EPSG epsg]
            {
                get { return LIST.Where(x => x.Item1.Equals(epsg)).FirstOrDefault()?.Item2 ?? 0; }
            }
        }

    }

    /// <summary>
    /// Transforms a feature sequence and lists the attributes it adds as name/type pairs, in the
    /// same shape as ILayer.AttributeDefinitions.
    /// </summary>
    public interface IFeatureTransform : IDisposable
    {
        IEnumerable<KeyValuePair<string, Type>> AddedAttributeDefinitions { get; }

        IEnumerable<Feature> Transform(IEnumerable<Feature> features);
    }

    /// <summary>
    /// One Get returns a transform between two EPSG systems; the other reports an EPSG value for a
    /// set of features.
    /// </summary>
    public interface IProjectionTransformProvider
    {
        IProjectionTransform Get(EPSG from, EPSG to);

        EPSG Get(IEnumerable<Feature> feature);
    }


    /// <summary>
    /// The Features setter does not touch Extent, so after replacing or changing the features or
    /// their geometries, call RefreshExtent to bring Extent up to date.
    /// </summary>
    public class FeatureCollection
    {
        public Envelope Extent { get; set; }

        public List<Feature> Features { get; set; }

        public FeatureCollection()
        {
            Features = new List<Feature>();

            RefreshExtent();
        }

        public FeatureCollection(List<Feature> features)
        {
            // Copies the caller's list into a new one, so adding to or removing from either list
            // afterwards does not affect the other; the Feature objects themselves are shared.
            Features = new List<Feature>(features);

            RefreshExtent();
        }

        
        /// <summary>
        /// Keeps features whose Geometry.Coordinate lies inside e, so a line or polygon is judged
        /// by that one point and not by its whole shape; returns a new list, which is empty when
        /// nothing matches.
        /// </summary>
        public List<Feature> QueryFeaturesByExtent(Envelope e)
        {
            return Features.FindAll(f => e.Contains(f.Geometry.Coordinate));
        }
        

        /// <summary>
        /// Builds Extent from each geometry's Coordinate only, not from its full envelope, and
        /// skips features with a null Geometry; for example, points (X 1, Y 5) and (X 3, Y 2) give
        /// minlon 1, maxlon 3, minlat 2 and maxlat 5, i.e. Envelope(1, 3, 2, 5).
        /// </summary>
        public void RefreshExtent()
        {
            double minlat = double.MaxValue;
            double minlon = double.MaxValue;
            double maxlat = double.MinValue;
            double maxlon = double.MinValue;

            foreach (Feature f in Features)
            {
                if (f.Geometry != null)
                {
                    minlat = Math.Min(minlat, f.Geometry.Coordinate.Y);
                    maxlat = Math.Max(maxlat, f.Geometry.Coordinate.Y);
                    minlon = Math.Min(minlon, f.Geometry.Coordinate.X);
                    maxlon = Math.Max(maxlon, f.Geometry.Coordinate.X);
                }
            }

            // With no features, or none with a geometry, the min values stay above the max
            // values and the extent is empty (a null envelope).
            Extent = minlon <= maxlon ? new Envelope(minlon, maxlon, minlat, maxlat) : new Envelope();
        }

        /// <summary>
        /// Lazily yields the value of attributeName for each feature whose attribute table exists
        /// and contains it, in list order, and skips the others instead of yielding null; because
        /// enumeration is deferred, Features is read when iterated, not when the method is called.
        /// </summary>
        public IEnumerable<object> CollectAttributeValues(string attributeName)
        {
            foreach (Feature feature in Features)
            {
                if (feature.Attributes == null)
                    continue;

                if (!feature.Attributes.Exists(attributeName))
                    continue;

                yield return feature.Attributes[attributeName];
            }
        }
    }
}
