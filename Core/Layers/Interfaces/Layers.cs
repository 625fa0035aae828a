/*
 * Declares the contracts for turning settings or a file path into layers, describing their source
 * data and drawing them. A factory builds layers and their settings. Settings carry string options
 * and input and output projections. Data providers list schemas and feature classes, choose one,
 * and refresh, commit or roll back a provider layer. Renderers attach to objects that can render
 * layers. Only interfaces, delegates and an enum are declared here, with no behavior.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Core.Utils.Types;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using NetTopologySuite.Features;
using GeoAPI.Geometries;
using System.Xml;

namespace Core.Layers.Interfaces
{
    public interface IHaveCurrentLatLon
    {
        double CurrentLat { get; }

        double CurrentLon { get; }
    }

    public interface IHasSelectionPixelBox
    {
        void ClickBox(Size box);
        
        /// <summary>
        /// The getter returns a nullable Size, so callers must handle a null result as well as a
        /// set box.
        /// </summary>
        Size? ClickBox();
    }


    /// <summary>
    /// These two delegates have the same signature but are distinct types: one method can handle
    /// both events, but a delegate instance of one type cannot be passed where the other is
    /// expected.
    /// </summary>
    public delegate void FeatureClickedDelegate(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args);
    public delegate void FeatureDoubleClickedDelegate(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args);
    /// <summary>
    /// Same shape as the click delegates, but it carries GeoMouseEventArgs instead of
    /// MouseEventArgs.
    /// </summary>
    public delegate void GeoFeatureClickedDelegate(ILayerRenderer layerrenderer, List<Feature> features, GeoMouseEventArgs args);
    public delegate void CollectionChanged();



    /// <summary>
    /// Values are numbered by position, so inserting a member shifts every later value.
    /// </summary>
    public enum LayerDataProviderFormat
    {
        /// <summary>
        /// UNKNOWN is first, so it has the value 0 and is what an uninitialized field of this type
        /// holds.
        /// </summary>
        UNKNOWN,
        SHP,
        KML,
        SPATIALITE,
        LAS,
        DWG,
        DXF,
        CSV,
        FDO,
        WFS_V1_0,
        HORUSPROJECT,
        EXCEL,
        PLY,
        SKETCH,
        HORUSDATAFILE,
        GEOJSON,
        MET,
        GEOTIFF,
        DRONE,
        Fdo_ArcSDE_Reader,
        Fdo_Wfs_Reader,
        Fdo_Oracle_Reader,
        Fdo_WfsOverHttp_Reader,
        Fdo_WmsOverHttp_Reader,
        Fdo_EaglePoint_Reader,
        OSM,
        OsmLocal,
        NTv2GRD
    }

    public interface ILayerFactory
    {
        /// <summary>
        /// A layer can be built from explicit settings or from a path alone, and CreateSettings
        /// exposes the settings step for a path separately.
        /// </summary>
        ILayer CreateLayer(ILayerIOSettings settings);

        ILayer CreateLayer(string path);
        
        ILayerIOSettings CreateSettings(string path);

    }

    public interface ILayerDetails
    {
        ILayerIOSettings Settings { get; }

        ILayer Layer { get; }
    }

    public interface ILayerIOSettings: ICloneable
    {
        /// <summary>
        /// The name is spelled AtrributeDefinitions, and every implementer must use that exact
        /// spelling.
        /// </summary>
        List<KeyValuePair<string,Type>> AtrributeDefinitions{ get; set; }

        /// <summary>
        /// Keys are names such as those in IO.Constants; every value is a string, so numbers and
        /// flags such as "True" must be parsed by the reader.
        /// </summary>
        IDictionary<string, string> Options { get; set; }

        /// <summary>
        /// The projection of the input and the output. UNKOWN means the projection was not given.
        /// </summary>
        EPSG InputFormat { get; set; }

        EPSG OutputFormat { get; set; }
    }

    public interface ISupportFeatureSchemaSelection
    {
        IEnumerable<string> FeatureSchemas { get; }

        IEnumerable<string> GetFeatureClasses(string featureSchema);

        IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className);

        void SetFeatureClass(string schema, string featureClass);
    }

    public interface ILayerDataProvider : IDisposable
    {
        string Name { get; }

        string Projection { get; set; }

        string GeometryFieldName { get; }

        ILayerConfiguration Configuration { get; }

        event EventHandler ConfigurationChanged;

        /// <summary>
        /// These four members repeat ISupportFeatureSchemaSelection without inheriting it, so a
        /// provider is only treated as that interface if it declares it too.
        /// </summary>
        IEnumerable<string> FeatureSchemas { get; }

        IEnumerable<string> GetFeatureClasses(string featureSchema);

        IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className);

        void SetFeatureClass(string schema, string featureClass);

        XmlDocument StyledLayerDescriptor { get; }

        /// <summary>
        /// Force clear and refresh of all features from the underlying source
        /// </summary>
        /// <param name="layer"></param>
        /// <returns>success</returns>
        bool Refresh(IProviderLayer layer);
    }

    public interface IEditLayerDataProvider : ILayerDataProvider, IDisposable
    {
        /// <summary>
        /// Rollback takes any provider layer, while Commit requires an IEditProviderLayer.
        /// </summary>
        bool Rollback(IProviderLayer layer);

        /// <summary>
        /// Commit the current changes into persisting file or database
        /// </summary>
        /// <param name="layer">the layer whose changes are committed</param>
        /// <returns>returns true if operation succeeded</returns>
        bool Commit(IEditProviderLayer layer);

        bool AcceptsNewFeatures { get; }
    }


    public interface ICanRenderLayers
    {
        void AddLayerRenderer(ILayerRenderer layerRenderer);
        
        void DeleteLayerRenderer(ILayerRenderer layerRenderer);

        List<ILayerRenderer> GetLayerRenderers();

        ILayerRendererProvider RendererProvider { get; }
    }

    public interface ISpatialIndex<T>
    {
        /// <summary>
        /// The projection is passed with each query, so the same envelope can be read in different
        /// coordinate systems.
        /// </summary>
        IEnumerable<T> Query(Envelope searchEnv, EPSG epsg);

        IEnumerable<T> QueryAll();
    }

    public interface IHasAttributeDefinitions
    {
        List<KeyValuePair<string, Type>> AttributeDefinitions { get; }
    }

    public interface ITrashProviderLayer : ILayer
    {
        void SetHidden(bool hidden);

        void Restore(Feature f);

        void UndoLastInsert();

        bool IsObserving(ILayer layer);
    }

    public interface IAdvancedOptions
    {
        IList<string> NearLayers { get; }
        double NearLayersDistance { get; set; }
    }

    public interface IAdvancedLayerDataProvider : ILayerDataProvider, IDisposable
    {
        IAdvancedOptions AdvancedOptions { get; }
    }

    /// <summary>
    /// Repeats two members of ILayerIOSettings without inheriting it, so it has no projections and
    /// is not ICloneable.
    /// </summary>
    public interface IDroneLayerIOSettings
    {
        List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }

        IDictionary<string, string> Options { get; set; }
    }
}
