/*
 * Bridges a SpatiaLite database file and the layer model. It creates or opens the file through a
 * spatial DB layer, pulls records into an internal layer, converts them into NetTopologySuite
 * features for display, and writes edited features back. Refresh picks a spatial filter from the
 * configuration's query type, built from the extent or simplified outline of a named neighbouring
 * layer, retrieves matching records, then replaces the display layer's features. Commit walks the
 * edited features and inserts, updates or deletes each one by its edit state. The static Create
 * factory turns an entity description into a name/type schema and refuses to overwrite an existing
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Core.Layers.Interfaces;
using Core.Layers.Types.Exceptions;
using Core.Utils.Gis;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.IO.SpatialDbLayer;
using Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite;
using Telviren.SDK.Data.Types.Mathematics;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Math.Graph;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using GeoAPI.CoordinateSystems;
using GeoAPI.Geometries;
using NetTopologySuite.IO;
using ILayer = Core.Layers.Interfaces.ILayer;
using IFeature = Telviren.SDK.Interfaces.IFeature;
using Feature = NetTopologySuite.Features.Feature;
using Point = Telviren.SDK.Data.Types.Mathematics.Point;
using Core.Utils.Types;

namespace Core.Layers.DataProviders
{
    /// <summary>
    /// SpatiaLite data provider
    /// </summary>
    public class SpatiaLiteProvider : IEditLayerDataProvider, IHasAttributeDefinitions, IAdvancedLayerDataProvider
    {
        /// <summary>
        /// Database-backed layer through which records are opened, created, retrieved, inserted,
        /// updated and deleted; it stays null when no file was opened or created.
        /// </summary>
        private SpatialDbLayer _spatialLayer;
        /// <summary>
        /// SQLite provider behind _spatialLayer; its SRID fills in missing geometry SRIDs during
        /// Commit, and Dispose closes it.
        /// </summary>
        private SqliteSpatialDbLayerProvider _provider;
        /// <summary>
        /// Most recently retrieved records; Features() converts these, and Refresh replaces them
        /// with a fresh retrieval.
        /// </summary>
        private Telviren.SDK.Interfaces.ILayer _layer;
        /// <summary>
        /// Converted features last handed to the display layer by Refresh.
        /// </summary>
        private List<Feature> _features;
        /// <summary>
        /// Source of the other layers, looked up by name in Refresh to find the near layer that
        /// shapes the query filter.
        /// </summary>
        private readonly ILayerManager _layerManager;
        public string GeometryFieldName { get; private set; }
        /// <summary>
        /// Set true only when the URL constructor opens an existing file; set false when the create
        /// constructor finds the file already present or when either constructor catches an
        /// exception.
        /// </summary>
        public bool Valid { get; private set; }

        /// <summary>
        /// Occurs whenever the <see cref="Configuration"/> object is changed.
        /// </summary>
        public event EventHandler ConfigurationChanged;

        /// <summary>
        /// Gets the provider's configuration interface. This interface might be an instance of a more specific configuration type, so you probably need to
        /// cast the result from this property.
        /// </summary>
        public ILayerConfiguration Configuration { get { return _configuration; } }

        /// <summary>
        /// Provider configuration object.
        /// </summary>
        private SpatiaLiteProviderConfiguration _configuration = new SpatiaLiteProviderConfiguration();

        /// <summary>
        /// Advanced options object
        /// </summary>
        private IAdvancedOptions _advancedOptions = new AdvancedOptions();

        /// <summary>
        /// Starts with an empty in-memory layer, an empty feature list and no database. Subscribing
        /// to QueryTypeChanged makes query-type edits surface as ConfigurationChanged.
        /// </summary>
        public SpatiaLiteProvider(ILayerManager layerManager)
        {
            _layerManager = layerManager;
            _layer = new Layer();
            _features = new List<Feature>();

            //Init the configuration object
            _configuration.QueryTypeChanged += _configuration_QueryTypeChanged;
        }

        /// <summary>
        /// Creates a new database file with the given schema; an existing file is left untouched
        /// and the provider is marked invalid. Open runs before Create, and the freshly created
        /// layer is then retrieved so that Name and Features start from it. Any exception is
        /// written to the console and leaves Valid false.
        /// </summary>
        public SpatiaLiteProvider(ILayerManager layerManager, FileInfo file, List<KeyValuePair<string, Type>> schema)
            : this(layerManager)
        {
            try
            {
                if (!file.Exists)
                {
                    _provider = new SqliteSpatialDbLayerProvider();
                    _spatialLayer = new SpatialDbLayer(_provider)
                    {
                        Name = Path.GetFileNameWithoutExtension(file.Name),
                        Schema = schema,
                        Url = file
                    };
                    _spatialLayer.Open();
                    _spatialLayer.Create();

                    // Projection is set to WGS84 without reading anything from the file.
                    Projection = "WGS84";
                    _features = new List<Feature>();
                    _layer = _spatialLayer.Retrieve();
                }
                else
                {
                    Valid = false;
                }
            }
            catch(Exception e)
            {
                Console.WriteLine(e);
                Valid = false;
            }
        }

        /// <summary>
        /// Opens an existing file without loading its records; they are fetched on Refresh
        /// according to the query filter. This constructor does not chain to the basic one, so when
        /// the file is missing _layer and _features stay null and Valid stays false.
        /// </summary>
        public SpatiaLiteProvider(ILayerManager layerManager, string url)
        {
            _layerManager = layerManager;
            //Init the configuration object
            _configuration.QueryTypeChanged += _configuration_QueryTypeChanged;
            try
            {

                var file = new FileInfo(url);
                if (file.Exists)
                {
                    _provider = new SqliteSpatialDbLayerProvider();
                    _spatialLayer = new SpatialDbLayer(_provider)
                    {
                        Name = Path.GetFileNameWithoutExtension(file.Name),
                        Url = file
                    };
                    _spatialLayer.Open();

                    Projection = "WGS84";
                    //Features must be calculated based on the filter parameters. Taking all of them does not make any sense.
                    _layer = new Layer(Path.GetFileNameWithoutExtension(file.Name));
                    Valid = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Valid = false;
            }
        }

        /// <summary>
        /// Relays the configuration's query-type change as this provider's ConfigurationChanged,
        /// with the provider as sender.
        /// </summary>
        private void _configuration_QueryTypeChanged(object sender, EventArgs e)
        {
            if (ConfigurationChanged != null)
                ConfigurationChanged(this, EventArgs.Empty);
        }

        //Editable layers
        /// <summary>
        /// Gets whether the layer data provider is accepting new features.
        /// </summary>
        public bool AcceptsNewFeatures
        {
            get { return true; }
        }

        //Attribute definitions
        /// <summary>
        /// Gets the attribute definitions from this data provider.
        /// </summary>
        public List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get 
            {
                // Returns null rather than an empty list when no database layer was created or
                // opened.
                if (_spatialLayer == null)
                    return null;

                return _spatialLayer.Schema; 
            }
        }

        //ILayerDataProvider

        /// <summary>
        /// Gets or sets the name of the layer.
        /// </summary>
        public string Name
        {
            get
            {
                // Renames the in-memory layer only; Commit separately copies the display layer's
                // name onto the database layer.
                return _layer.Name;
            }

            set
            {
                _layer.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the spatial reference system used with this data provider.
        /// </summary>
        public string Projection
        {
            get;
            set;
        }

        /// <summary>
        /// Converts each record of _layer into an NTS feature by round-tripping its geometry
        /// through WKT text and copying its attributes one by one. Each call builds a new list.
        /// </summary>
        public List<Feature> Features()
        {
            var result = new List<Feature>();

            var w = new WKBReader();
            var w2 = new WKTReader();

            // A feature whose conversion fails is logged and skipped; the remaining features are
            // still converted.
            foreach (IFeature f2 in _layer.Features)
            {
                try
                {
                    // The record geometry's ToString output is parsed as WKT; WKT does not carry
                    // the SRID, so it is copied afterwards.
                    var geom = w2.Read((f2.Geometry.ToString()));
                    geom.SRID = f2.Geometry.SRID;
                    
                    var feature = new Feature(geom, new AttributesTable());
                    // A record without attributes still yields a feature, with an empty attribute
                    // table.
                    if (f2.Attributes != null)
                    {
                        foreach (var a in f2.Attributes)
                        {
                            feature.Attributes.AddAttribute(a.Name, a.Value);
                        }
                    }

                    result.Add(feature);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the featureschema packages from the provider.
        /// </summary>
        /// <remarks>Eases locating the featureclass name.</remarks>
        public System.Collections.Generic.IEnumerable<string> FeatureSchemas
        {
            get 
            {
                // A single fixed schema name; GetFeatureClasses ignores its argument and returns
                // the layer's own name.
                return new List<string>() { "Default" };
            }
        }

        /// <summary>
        /// Gets the classes from the specified package of class types of the FeatureProvider.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return new List<string> { Name };
        }

        /// <summary>
        /// Gets a list of properties available for the specified featureclass.
        /// </summary>
        /// <param name="featureSchema">The featureClasses package.</param>
        /// <param name="className">The featureClass to look up in.</param>
        public System.Collections.Generic.IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            // Lists the attribute names from the schema and ignores both arguments.
            return AttributeDefinitions.Select(x => x.Key);
        }

        public void SetFeatureClass(string schema, string featureClass)
        {
            //Ignore
        }

        /// <summary>
        /// Builds a new SLD document on each read. One rule draws lines and square point marks in
        /// the colour substituted for the placeholder; a second rule fills polygons red where the
        /// selected property equals true.
        /// </summary>
        public XmlDocument StyledLayerDescriptor
        {
            get
            {
                string sld =
    "<?xml version='1.0' encoding='ISO-8859-1'?>\r\n" +
    "<StyledLayerDescriptor version='1.0.0' \r\n" +
    "		xsi:schemaLocation='http://www.opengis.net/sld StyledLayerDescriptor.xsd' \r\n" +
    "		xmlns='http://www.opengis.net/sld' \r\n" +
    "		xmlns:ogc='http://www.opengis.net/ogc' \r\n" +
    "		xmlns:xlink='http://www.w3.org/1999/xlink' \r\n" +
    "		xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>\r\n" +
    "		<!-- a named layer is the basic building block of an sld document -->\r\n" +
    "\r\n" +
    "	<NamedLayer>\r\n" +
    "		<Name>Default Line</Name>\r\n" +
    "		<UserStyle>\r\n" +
    "		    <!-- they have names, titles and abstracts -->\r\n" +
    "		  \r\n" +
    "			<Title>A boring default style</Title>\r\n" +
    "			<Abstract>A sample style that just prints out a green line</Abstract>\r\n" +
    "			<!-- FeatureTypeStyles describe how to render different features -->\r\n" +
    "			<!-- a feature type for lines -->\r\n" +
    "\r\n" +
    "			<FeatureTypeStyle>\r\n" +
    "				<!--FeatureTypeName>Feature</FeatureTypeName-->\r\n" +
    "				<Rule>\r\n" +
    "					<Name>Rule 1</Name>\r\n" +
    "					<Title>Green Line</Title>\r\n" +
    "					<Abstract>A green line with a 2 pixel width</Abstract>\r\n" +
    "\r\n" +
    "					<!-- like a polygonsymbolizer -->\r\n" +
    "					<LineSymbolizer>\r\n" +
    "						<Stroke>\r\n" +
    "							<CssParameter name='stroke'>${COLOR}</CssParameter>\r\n" +
    "						</Stroke>\r\n" +
    "					</LineSymbolizer>\r\n" +
    "					\r\n" +
    "					<PointSymbolizer>\r\n" +
    "						<Graphic>\r\n" +
    "							<Mark>\r\n" +
    "								<WellKnownName>square</WellKnownName>\r\n" +
    "								<Fill>\r\n" +
    "									<CssParameter name='fill'>${COLOR}</CssParameter>\r\n" +
    "								</Fill>\r\n" +
    "\t\t\t\t\t\t\t</Mark>\r\n" +
    "							<Size>6</Size>\r\n" +
    "\t\t\t\t\t\t</Graphic>\r\n" +
    "					</PointSymbolizer>\r\n" +
    "				</Rule>\r\n" +
    "                <Rule>\r\n" +
    "                    <Name>PropertyIsEqualTo</Name>\r\n" +
    "                    <Title>PropertyIsEqualTo</Title>\r\n" +
    "                    <Abstract>PropertyIsEqualTo</Abstract>\r\n" +
    "                    <ogc:Filter>\r\n" +
    "                        <ogc:PropertyIsEqualTo>\r\n" +
    "                            <ogc:PropertyName>selected</ogc:PropertyName>\r\n" +
    "                            <ogc:Literal>true</ogc:Literal>\r\n" +
    "                        </ogc:PropertyIsEqualTo>\r\n" +
    "                     </ogc:Filter>\r\n" +
    "                    <PolygonSymbolizer> \r\n" +
    "                        <Fill>\r\n" +
    "                            <CssParameter name='fill'>\r\n" +
    "                                <ogc:Literal>red</ogc:Literal>\r\n" +
    "                            </CssParameter>\r\n" +
    "                        </Fill>\r\n" +
    "                    </PolygonSymbolizer>\r\n" +
    "                </Rule>\r\n" +
    "		    </FeatureTypeStyle>\r\n" +
    "		</UserStyle>\r\n" +
    "	</NamedLayer>\r\n" +
    "</StyledLayerDescriptor>";

                var doc = new XmlDocument();
                // Replace covers every occurrence, so both the line stroke and the point fill
                // become #FF0000.
                sld = sld.Replace("${COLOR}", "#FF0000");
                doc.LoadXml(sld);
                return doc;
            }
        }

        /// <summary>
        /// Grows an empty envelope to each feature's X/Y, reading every geometry as a point; for
        /// example, points (1,2) and (3,0) give X 1..3 and Y 0..2.
        /// </summary>
        public Envelope Envelope(ILayer layer)
        {
            Envelope output = new Envelope();

            foreach (Feature feature in layer.FeatureCollection.Features)
            {
                output.ExpandToInclude((feature.Geometry as IPoint).X, (feature.Geometry as IPoint).Y);
            }

            return output;
        }

        /// <summary>
        /// Finds layers whose names are listed in AdvancedOptions.NearLayers. A new query runs only
        /// when one is found or the query type is None; otherwise the previous _layer is converted
        /// again and pushed to the display layer unchanged. Returns true.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            var nearLayers = _layerManager.CopyLayers().Where(x => AdvancedOptions.NearLayers.Contains(x.Name)).ToList();
            if (nearLayers.Count > 0 || _configuration.QueryType == QueryFilter.None)
            {
                IGeometry simplified = null;
                ILayer nearLayer = null;
                Envelope envelope = null;

                if (_configuration.QueryType != QueryFilter.None)
                {
                    // Only the first matching near layer is used. Its extent is recomputed and
                    // then widened by 0.001 on every side (X 10..20 becomes 9.999..20.001), so
                    // features on its edge fall inside the query window.
                    nearLayer = nearLayers.First();
                    nearLayer.FeatureCollection.RefreshExtent();
                    envelope = nearLayer.FeatureCollection.Extent;
                    envelope.ExpandBy(0.001);
                }

                IQueryFilter filter;

                switch (_configuration.QueryType)
                {
                    // Hull and Buffer both pass the window polygon plus the near layer reduced to
                    // a line outline as WKT; Buffer also passes 0.001 as a distance.
                    case QueryFilter.Hull:
                        simplified = this.Simplify(nearLayer);
                        filter = new ConvexHullQuery(WKTBuilder.Polygon(envelope),
                            simplified.AsText());
                        break;
                    case QueryFilter.Buffer:
                        simplified = this.Simplify(nearLayer);
                        filter = new BufferQuery(WKTBuilder.Polygon(envelope),
                            simplified.AsText(), 0.001);
                        break;
                    case QueryFilter.BoundingBox:
                        filter = new BoundingBoxQuery(WKTBuilder.Polygon(envelope));
                        break;
                    case QueryFilter.None:
                        filter = null;
                        break;
                    // Any other query type falls back to the same bounding-box query as
                    // BoundingBox.
                    default:
                        filter = new BoundingBoxQuery(WKTBuilder.Polygon(envelope));
                        break;
                }

                // Without a filter the whole table is retrieved.
                if (filter != null)
                {
                    _layer = _spatialLayer.Retrieve(filter);
                }
                else
                    _layer = _spatialLayer.Retrieve();
            }

            // Runs whether or not a query ran, so the display layer is refilled from whatever
            // _layer now holds.
            _features = this.Features();
            layer.ReplaceFeatures(_features);

            return true;
        }

        /// <summary>
        /// Reduces a point layer to a polyline. Each feature's X/Y becomes a point tagged with its
        /// feature, and Ramer-Douglas-Peucker with tolerance 0.001 drops points lying closer than
        /// that to the simplified line. The coordinates of the surviving features are then joined
        /// pairwise, in the order the reduction returns them.
        /// </summary>
        public IGeometry Simplify(ILayer layer)
        {
            var points = new List<Point>();
            foreach(var feature in layer.FeatureCollection.Features)
            {
                points.Add(new Point((feature.Geometry as IPoint).X, (feature.Geometry as IPoint).Y, feature));
            }

            ICollection<Feature> reduced = PointReduction.RamerDouglasPeuker.Reduce(points, 0.001).Select(x => x.Tag).Cast<Feature>().ToList();

            List<Coordinate> coordinates = reduced.Select(x => x.Geometry.Coordinate).ToList();
            List<LineString> lines = new List<LineString>();
            // Consecutive pairs form segments: coordinates A, B, C give A-B and B-C, and fewer
            // than two coordinates give an empty MultiLineString.
            for (int i = 0; i < coordinates.Count - 1; i++)
            {
                lines.Add(new LineString(coordinates.Skip(i).Take(2).ToArray()));
            }
            return new MultiLineString(lines.ToArray());
        }

        /// <summary>
        /// Returns true without touching the database or the layer; changes are written only by
        /// Commit.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        /// <summary>
        /// Copies the display layer's schema and name onto the database layer, then builds a record
        /// for each edited feature that has a geometry and applies its edit state. The local layer
        /// named after the display layer serves only to create those records. Features without
        /// geometry are skipped; returns true.
        /// </summary>
        public bool Commit(IEditProviderLayer layer)
        {
            _spatialLayer.Schema = ((ILayer) layer).AttributeDefinitions;
            _spatialLayer.Name = ((ILayer) layer).Name;
            var _layer = new Layer(((ILayer) layer).Name);

            foreach (var featureState in layer.EditFeatureStates)
            {
                var state = featureState.Value;
                var feature = featureState.Key.Feature;

                if (feature.Geometry != null)
                {
                    // A zero or negative SRID counts as unset and is replaced by the provider's
                    // SRID, which also changes the display feature's own geometry.
                    if (feature.Geometry.SRID <= 0)
                    {
                        feature.Geometry.SRID = _provider.SRID;
                    }

                    // The record takes the geometry's text form and its SRID.
                    var l1 = _layer.Features.Add(feature.Geometry.ToString(),
                        feature.Geometry.SRID);

                    var names = feature.Attributes.GetNames();
                    foreach (var name in names)
                    {
                        // The selected attribute drives the SLD highlight rule and is not copied
                        // into the record.
                        if (!name.Equals("selected"))
                        {
                            l1.Attributes.Add(name, feature.Attributes[name]);
                        }
                    }

                    switch (state)
                    {
                        case EditFeatureState.INSERT:
                            // Any ID attribute is dropped before the insert, and the ID that
                            // Insert returns is written back to the display feature, adding the
                            // attribute if it is absent.
                            if (l1.Attributes.Any(x => x.Name.Equals(Constants.ID_FIELD)))
                            {
                                l1.Attributes.Remove(Constants.ID_FIELD);
                            }
                            int newId = _spatialLayer.Insert(l1);
                            if (feature.Attributes.Exists(Constants.ID_FIELD))
                                feature.Attributes[Constants.ID_FIELD] = newId;
                            else
                                feature.Attributes.AddAttribute(Constants.ID_FIELD, newId);
                            break;
                        case EditFeatureState.UPDATE:
                            // An update runs only when the feature carries the ID attribute;
                            // otherwise the feature is skipped.
                            if (names.Contains(Constants.ID_FIELD))
                            {
                                _spatialLayer.Update(l1);
                            }
                            break;
                        case EditFeatureState.DELETE:
                            // The record passed to Delete carries the feature's geometry and
                            // attributes, including ID when present.
                            _spatialLayer.Delete(l1);
                            break;
                    }
                }
            }

            return true;
        }

        public void Dispose()
        {
            // A provider that never opened a database has no provider to close.
            if (_provider != null)
            {
                _provider.Close();
            }
        }

        /// <summary>
        /// Reads ID and PATH from the options, takes the entity description from SCHEMA or else
        /// from the entities manager by ID, and maps each attribute to a .NET type through the
        /// first attribute's mapping. Targets PATH/ID.sqlite, throws
        /// CouldNotOverwriteDataSourceException if that file exists, and otherwise creates it with
        /// the schema and names the layer after the ID.
        /// </summary>
        public static SpatiaLiteProvider Create(ILayerManager layerManager, ILayerEntitiesManager layerEntitiesManager,
            Dictionary<string, object> options)
        {
            //Name of the layer
            var id = (string)options["ID"];
            //Path to the layer
            var path = (string)options["PATH"];
            //Entity description 
            var entityDescription = options.ContainsKey("SCHEMA") ? (EntityDescription)options["SCHEMA"] : layerEntitiesManager.Get(id);
            //Type mapping
            var driverMap = entityDescription.Attributes.First().Mapping();

            var schema = new List<KeyValuePair<string, Type>>();
            foreach (var attrib in entityDescription.Attributes)
            {
                // string is kept only if the lookup throws; otherwise the first mapping key whose
                // value equals the attribute's type replaces it.
                var dotNetType = typeof(string);
                try
                {
                    dotNetType = driverMap.FirstOrDefault(x => x.Value == attrib.Type).Key;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }


                // Schema entries are keyed by display name; for example, an attribute shown as
                // Height whose type maps to Double becomes (Height, Double).
                schema.Add(new KeyValuePair<string, Type>(attrib.DisplayName, dotNetType));
            }
            var file = new FileInfo(Path.Combine(path, id + ".sqlite"));

            if(file.Exists) {
                throw new CouldNotOverwriteDataSourceException(file);
            }

            return new SpatiaLiteProvider(layerManager, file, schema) { Name = id };
        }

        /// <summary>
        /// Gets the advanced options object.
        /// </summary>
        public IAdvancedOptions AdvancedOptions
        {
            get { return _advancedOptions; }
        }
    }
}
