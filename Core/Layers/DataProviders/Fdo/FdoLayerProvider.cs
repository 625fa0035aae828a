/*
 * Supplies map layers with features, either from a preloaded list of CAD features or by reading
 * rows of one FDO feature class over a connection. When Refresh finds CADFeatures filled, it hands
 * the layer either that whole list or one CAD layer's group, and converts each feature's
 * coordinates at most once when Projection is "RD". Otherwise it starts a BackgroundWorker that
 * runs AsyncFetchData, which turns each FGF geometry into a NetTopologySuite geometry and copies
 * typed attribute values. The schema collection is described lazily and cached, and
 * SetFeatureClass must pick a class before a fetch. In split mode, Initialize must run before
 * Refresh, since it builds CADLayerNames and the per-layer groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.ComponentModel;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;

using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using ProjNet.CoordinateSystems.Transformations;
using FdoIConn = OSGeo.FDO.Connections.IConnection;
using FdoIGeometry = OSGeo.FDO.Geometry.IGeometry;
using FdoPropertyDefinition = OSGeo.FDO.Schema.PropertyDefinition;
using FdoFeatureClass = OSGeo.FDO.Schema.FeatureClass;
using FdoFeatureSchemaCollection = OSGeo.FDO.Schema.FeatureSchemaCollection;
using FdoFeatureSchema = OSGeo.FDO.Schema.FeatureSchema;
using FdoDirectPosition = OSGeo.FDO.Geometry.DirectPositionCollection;

using FdoDataType = OSGeo.FDO.Schema.DataType;
using FdoDataPropertyDefinition = OSGeo.FDO.Schema.DataPropertyDefinition;
using FdoCommandType = OSGeo.FDO.Commands.CommandType;
using FdoIDescSchema = OSGeo.FDO.Commands.Schema.IDescribeSchema;
using FdoISelect = OSGeo.FDO.Commands.Feature.ISelect;
using FdoGeoFactory = OSGeo.FDO.Geometry.FgfGeometryFactory;
using log4net;
using Core.Layers.Interfaces;
using Core.Layers;

namespace Core.Layers.DataProviders.Fdo
{
    /// <summary>
    /// Read-only provider: it accepts no new features, and Commit and Rollback do nothing but
    /// return true.
    /// </summary>
    public class FdoLayerProvider : ILayerDataProvider, IDisposable
    {
        #region LogManager

        private static ILog log = LogManager.GetLogger(typeof(FdoLayerProvider));
        /// <summary>
        /// Set only by SetFeatureClass and null until then; AsyncFetchData reads its name, geometry
        /// property and properties, so it must be set before a fetch starts.
        /// </summary>
        private FdoFeatureClass _featureClass;
        /// <summary>
        /// Colour text substituted for every ${COLOR} placeholder when StyledLayerDescriptor builds
        /// its document.
        /// </summary>
        private string _layerColorHex;
        /// <summary>
        /// Replaced by Refresh each time a fetch starts; its IsBusy flag keeps a second fetch from
        /// starting while one is still running.
        /// </summary>
        private BackgroundWorker _worker;
        /// <summary>
        /// Layer that the running fetch fills; it is set just before RunWorkerAsync and read on the
        /// worker thread.
        /// </summary>
        private IProviderLayer _layer;
        private Guid _guid = Guid.NewGuid();
        /// <summary>
        /// Remembers which CAD features already had their coordinates converted, because conversion
        /// rewrites them in place. If Refresh runs twice over the same list, Add returns true the
        /// first time and the feature is converted; the second time it returns false and the
        /// feature is left as it is.
        /// </summary>
        private HashSet<Feature> _transformedCADFeatures = new HashSet<Feature>();

        // used to keep track of the Features per CAD layer if the SplitCADLayers property is set (otherwise features are stored per CAD instance)
        public Dictionary<string, List<Feature>> _featuresPerCADLayer =
            new Dictionary<string, List<Feature>>();

        #endregion

        #region LayerType Members
        /// <summary>
        /// get the name of the geometry columnfield
        /// </summary>
        public string GeometryFieldName { get; private set; }
        #endregion

        #region ILayerDataProvider
        public bool AcceptsNewFeatures
        {
            get { return false; }
        }

        /// <summary>
        /// Indicates to the layerFactory that the CAD layers should be transformed from a grouped layer, to a 
        /// layer per CAD layer
        /// </summary>
        public bool SplitCADLayers { get; set; }

        /// <summary>
        /// After a refresh, the name of the CAD layer that should be added as a map layer is stored here. This is used by
        /// the LayerFactory to set the current layer/refresh it. 
        /// </summary>
        public string ActiveCADLayerToRefresh { get; set; }

        /// <summary>
        /// list with CAD layer names
        /// </summary>
        public List<string> CADLayerNames { get; set; }

        /// <summary>
        /// list with all features (e.g. of a whole CAD file). This can be filtered to CADLayerNames
        /// </summary>
        public List<Feature> CADFeatures { get; set; }


        /// <summary>
        /// The projection that is active for this layer data (features)
        /// </summary>
        public string Projection { get; set; }

        /// <summary>
        /// Get/Set the Url, a combination of File/Database name and Layer name, delimited by ":".
        /// </summary>
        /// <remarks>
        /// May contain: "FileNameOnly:TableName"
        ///  or          "Drive\Path\FileName:TableName"
        ///  or          "BackSlash\Path\FileName:TableName"
        ///  or          "HTTP://path/WebResource.fdo:TableName"
        /// </remarks>
        public string Url { get; set; }

        #endregion

        #region local variables
        /// <summary>
        /// Assigned from outside; FeatureSchemaCollection and AsyncFetchData build their commands
        /// on it, and Dispose disposes it.
        /// </summary>
        public FdoIConn Connection { get; set; }
        #endregion

        #region events
        /// <summary>
        ///  Connects an Event for listening to any changes in the Configuration
        /// </summary>
        public event EventHandler ConfigurationChanged;
        #endregion
        /// <summary>
        /// Not Implemented
        /// </summary>
        public ILayerConfiguration Configuration
        {
            // Always null, so callers get no configuration from this provider.
            get { return null; }
        }
        #region Public FDO Properties
        /// <summary>
        /// The selected feature class of this layer.
        /// </summary>
        private FdoFeatureClass FeatureClass{get{ return _featureClass;}}
        /// <summary>
        /// Sets the selected featureclass.  A new FDO provider can only have one active feature
        /// class per instance.  When you change this value, the selected feature class on this
        /// instance will be changed.
        /// </summary>
        /// <param name="schemaName">Name of the selected Feature Schema</param>
        /// <param name="featureClass">Name of the selected Feature Class</param>
        public void SetFeatureClass(string schemaName, string featureClass)
        {
            // When the collection is null or no schema has the given name, the current class is
            // kept. When the schema matches but none of its classes does, FirstOrDefault sets the
            // class to null.
            if(FeatureSchemaCollection != null)
            {
                FdoFeatureSchema schema = FeatureSchemaCollection.Cast<FdoFeatureSchema>().
                    FirstOrDefault(x => x.Name == schemaName);
                if(schema != null) 
                {
                    _featureClass = schema.Classes.Cast<FdoFeatureClass>().
                        FirstOrDefault(x => x.Name == featureClass);
                }
            }
        }
        /// <summary>
        /// FeatureSchemaCollection. This gives you your entire Data schemacollection.
        /// </summary>
        public FdoFeatureSchemaCollection FeatureSchemaCollection
        {
            get
            {
                // DescribeSchema runs on first access that has a connection, and the result is
                // cached for later calls, even if Connection is replaced afterwards. With no
                // connection it returns null and tries again on the next access.
                if(_featureSchemaCollection==null && Connection!=null)
                {
                    FdoIDescSchema descSchemaCmd = (FdoIDescSchema)Connection.CreateCommand(FdoCommandType.CommandType_DescribeSchema);
                    _featureSchemaCollection = descSchemaCmd.Execute();
                }
                return _featureSchemaCollection;
            }
        }
        #endregion 
        #region LocalVariables
        private FdoFeatureSchemaCollection _featureSchemaCollection;
        #endregion
        /// <summary>
        /// Constructor: create a provider for layers with FDO data
        /// </summary>
        /// <param name="url">The url to a layer (could also be a filename for a CAD file)</param>
        public FdoLayerProvider(string url)
        {
            _layerColorHex = "#FFFFFF";
            Url = url;
            // Refresh builds a fresh worker for every fetch, so this one only serves the IsBusy
            // check on the first call.
            _worker = new System.ComponentModel.BackgroundWorker();
        }

        /// <summary>
        /// Returns a list of features of a particular CAD layer
        /// </summary>
        /// <param name="cadLayerName">The name of the CAD layer</param>
        /// <returns>List of features</returns>
        public List<Feature> GetCADFeaturesForLayer(string cadLayerName)
        {
            // A known name returns the stored list itself, so changes to it show up in the
            // provider's groups. An unknown name gets a new empty list that is not stored.
            if (_featuresPerCADLayer.ContainsKey(cadLayerName))
            {
                return _featuresPerCADLayer[cadLayerName];
            }
            else
            {
                return new List<Feature>();
            }
        }

        /// <summary>
        /// Refreshes a model layer with Features from the data provider
        /// </summary>
        /// <param name="layer">layer to refresh</param>
        /// <returns>true if operation succeeded</returns>
        public bool Refresh(IProviderLayer layer)
        {
            // Preloaded CAD features take precedence; only an empty or null list leads to a fetch
            // from the FDO connection.
            if (CADFeatures != null && CADFeatures.Count > 0)
            {
                //if split layers active, get features from memorylayer, else from feature datastorage
                if (SplitCADLayers && CADLayerNames.Contains(ActiveCADLayerToRefresh))
                {
                    // CADLayerNames and the dictionary keys are filled together in Initialize, so
                    // a name found in the list is always a key here. For example, with
                    // ActiveCADLayerToRefresh "walls" present, the layer gets only the "walls"
                    // group; with any other name it gets the whole CADFeatures list.
                    layer.FeatureCollection.Features = _featuresPerCADLayer[ActiveCADLayerToRefresh];
                }
                else
                {
                    layer.FeatureCollection.Features = CADFeatures;
                }
                //transform features
                if (Projection == "RD")
                {
                    foreach (NetTopologySuite.Features.Feature feature in layer.FeatureCollection.Features)
                    {
                        // Add returns false for a feature that is already in the set, which keeps
                        // its coordinates from being converted a second time.
                        if (_transformedCADFeatures.Add(feature))
                            feature.Geometry = Transform(feature.Geometry, null);
                    }
                }
                // The extent is recalculated after the feature list and geometries have changed,
                // and only then is the layer invalidated.
                layer.FeatureCollection.RefreshExtent();
                layer.Invalidate();
                return true;
            }
            else
            {
                // While a fetch runs, the call returns true at once and the new layer argument is
                // ignored; the running fetch keeps filling the earlier layer.
                if (_worker != null && _worker.IsBusy)
                    return true;
                _worker = new BackgroundWorker();
                _worker.WorkerReportsProgress = true;
                _worker.WorkerSupportsCancellation = true;
                // AsyncFetchData runs off the calling thread and writes to _layer directly from
                // there.
                _worker.DoWork += new DoWorkEventHandler(AsyncFetchData);

                _layer = layer;
                _worker.RunWorkerAsync(layer);
            }
            // True is returned once the fetch has started, not when it has finished; fetch errors
            // only reach the console.
            return true;
        }

        /// <summary>
        /// Worker body: it clears the layer, selects every row of the chosen feature class and adds
        /// one feature for each row with a geometry that converts.
        /// </summary>
        private void AsyncFetchData(object sender, DoWorkEventArgs e)
        {
            if (_layer == null) return;

            // The layer is cleared first, so repeated fetches replace its features instead of
            // adding to them.
            _layer.Clear();
            
            var ctFac = new CoordinateTransformationFactory();
            var csFac = new ProjNet.CoordinateSystems.CoordinateSystemFactory();

            // fetch data in a separate thread
            try
            {
                // Any exception from here on, including one from a feature class that was never
                // set, ends the fetch in the catch below.
                using (var select = Connection.CreateCommand(FdoCommandType.CommandType_Select) as FdoISelect)
                {
                    // The geometry property name is recorded once and used to read each row's
                    // geometry.
                    this.GeometryFieldName = this.FeatureClass.GeometryProperty.Name;
                    select.SetFeatureClassName(this.FeatureClass.Name);

                    FdoGeoFactory fdoGeomFactory = new FdoGeoFactory();
                    GeometryFactory geomFactory = new GeometryFactory();
                    var wkbReader = new NetTopologySuite.IO.WKBReader();
                    var wktReader = new NetTopologySuite.IO.WKTReader(geomFactory);

                    using (var reader = select.Execute())
                    {
                        while (reader.ReadNext())
                        {
                            // Rows with a null geometry produce no feature at all, and their
                            // attributes are never read.
                            if (!reader.IsNull(this.GeometryFieldName))
                            {
                                byte[] fgf = reader.GetGeometry(this.GeometryFieldName);
                                // The FDO geometry is disposed after conversion.
                                // ConvertFdoGeometry builds new coordinate objects, so the
                                // resulting feature does not depend on it.
                                using (var geom = fdoGeomFactory.CreateGeometryFromFgf(fgf))
                                {
                                    var feature = new Feature();
                                    feature.Geometry = ConvertFdoGeometry(geom, fdoGeomFactory);
                                    // An unsupported geometry type or a conversion error gives
                                    // null, and the row is skipped before any attributes are read.
                                    if (feature.Geometry == null)
                                        continue;

                                    // The SRID is set before the optional conversion and is not
                                    // changed by it.
                                    feature.Geometry.SRID = 4326;
                                    if (Projection == "RD")
                                    {
                                        // Fetched features are converted right away and are not
                                        // recorded in _transformedCADFeatures, which only guards
                                        // the CADFeatures path.
                                        feature.Geometry = Transform(feature.Geometry, null);
                                    }

                                    feature.Attributes = new AttributesTable();
                                    // Only data properties are copied; other kinds, such as the
                                    // geometry property, fail the cast and are skipped.
                                    foreach (object property in this.FeatureClass.Properties)
                                    {
                                        var propDef = property as FdoDataPropertyDefinition;
                                        object val = null;
                                        if (propDef != null)
                                        {
                                            // A read that throws loses only that one attribute;
                                            // the feature is still added.
                                            try
                                            {
                                                // Null values get no attribute at all. A non-null
                                                // value of a type missing from the switch is added
                                                // with a null value.
                                                if (!reader.IsNull(propDef.Name))
                                                {
                                                    switch (propDef.DataType)
                                                    {
                                                        case FdoDataType.DataType_Int16:
                                                            val = reader.GetInt16(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Int32:
                                                            val = reader.GetInt32(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Int64:
                                                            val = reader.GetInt64(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Single:
                                                            val = reader.GetSingle(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_String:
                                                            val = reader.GetString(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Double:
                                                            val = reader.GetDouble(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Boolean:
                                                            val = reader.GetBoolean(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_Byte:
                                                            val = reader.GetByte(propDef.Name);
                                                            break;
                                                        case FdoDataType.DataType_DateTime:
                                                            val = reader.GetDateTime(propDef.Name);
                                                            break;
                                                        // Decimal columns are read as a double.
                                                        case FdoDataType.DataType_Decimal:
                                                            val = reader.GetDouble(propDef.Name);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                    feature.Attributes.AddAttribute(propDef.Name, val);
                                                }
                                            }
                                            catch { }
                                        }
                                    }
                                    // Features go straight into the layer's collection while the
                                    // worker is still running.
                                    _layer.FeatureCollection.Features.Add(feature);
                                }
                            }
                        }
                    }
                }
                // Extent and repaint happen once, after the reader is exhausted.
                _layer.FeatureCollection.RefreshExtent();
                _layer.Invalidate();

            }
            catch (System.Exception ex)
            {
                // On failure the exception only goes to the console. Features added before the
                // failure stay in the layer, but its extent is not refreshed.
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Handles line strings, points, polygons with holes, and multi line strings; any other
        /// type, or an exception during conversion, gives null.
        /// </summary>
        private IGeometry ConvertFdoGeometry(FdoIGeometry geom, FdoGeoFactory fdoGeomFactory)
        {
            try
            {
                if(geom is OSGeo.FDO.Geometry.ILineString)
                {
                    var fdoGeom = geom as OSGeo.FDO.Geometry.ILineString;
                    var coords = ConvertFdoPositions(fdoGeom.Positions);
                    return new NetTopologySuite.Geometries.LineString(coords);
                }
                else if(geom is OSGeo.FDO.Geometry.IPoint)
                {
                    var fdoGeom = geom as OSGeo.FDO.Geometry.IPoint;
                    var coord = ConvertFdoPosition(fdoGeom.Position);
                    return new NetTopologySuite.Geometries.Point(coord);
                }
                else if(geom is OSGeo.FDO.Geometry.IPolygon)
                {
                    var fdoGeom = geom as OSGeo.FDO.Geometry.IPolygon;
                    var exteriorCoords = ConvertFdoPositions(fdoGeom.ExteriorRing.Positions);
                    // NetTopologySuite throws for an unclosed ring or one with too few points, and
                    // the catch below turns that into null.
                    var shell = new NetTopologySuite.Geometries.LinearRing(exteriorCoords) as ILinearRing;
                    // The holes array is sized to the interior ring count, so a polygon without
                    // holes gets an empty array.
                    var holes = new NetTopologySuite.Geometries.LinearRing[fdoGeom.InteriorRingCount];
                    for (int i = 0; i < fdoGeom.InteriorRingCount; i++)
                    {
                        holes[i] = new NetTopologySuite.Geometries.LinearRing(ConvertFdoPositions(fdoGeom.GetInteriorRing(i).Positions));
                    }
                    return new NetTopologySuite.Geometries.Polygon(shell, holes);
                }
                else if (geom is OSGeo.FDO.Geometry.IMultiLineString)
                {
                    var fdoGeom = geom as OSGeo.FDO.Geometry.IMultiLineString;
                    var lines = new List<ILineString>();
                    for (int i = 0; i < fdoGeom.Count; i++)
                    {
                        // Each member line is converted separately and then collected into one
                        // multi line string.
                        lines.Add(new NetTopologySuite.Geometries.LineString(ConvertFdoPositions(fdoGeom[i].Positions)));
                    }
                    return new NetTopologySuite.Geometries.MultiLineString(lines.ToArray());
                }
                return null;
            }
            catch { }
            return null;
        }
        private Coordinate ConvertFdoPosition(OSGeo.FDO.Geometry.IDirectPosition p)
        {
            // The Z value is carried over, so points keep three ordinates like the other geometry
            // types.
            return new CoordinateZ(p.X, p.Y, p.Z);
        }
        private Coordinate[] ConvertFdoPositions(FdoDirectPosition directPositionCollection)
        {
            // The array has the same length as the collection, so an empty collection gives an
            // empty array.
            Coordinate[] positions = new Coordinate[directPositionCollection.Count];
            for (int i = 0; i < positions.Length; i++)
            {
                var p = new CoordinateZ(directPositionCollection[i].X, directPositionCollection[i].Y, directPositionCollection[i].Z);
                positions[i] = p;
            }
            return positions;
        }

        /// <summary>
        /// No new geometry is built: each coordinate is rewritten through RD2LatLonAlt and the same
        /// instance is returned.
        /// </summary>
        private IGeometry Transform(IGeometry iGeometry, ICoordinateTransformation trans)
        {
            IGeometry iGeometryOgrType = iGeometry;
            foreach (ICoordinate coordinate in iGeometryOgrType.Coordinates)
            {
                // A NaN Z becomes 0 before conversion, so the altitude input is always a number;
                // for example, (155000, 463000, NaN) is passed on as (155000, 463000, 0).
                if (Double.IsNaN(coordinate.Z))
                    coordinate.Z = 0;
                RD2LatLonAlt(coordinate);
            }
            return iGeometryOgrType;
        }
            
        /// <summary>
        /// X, Y and Z go in as inputs and are overwritten with the results, longitude in X,
        /// latitude in Y and altitude in Z, so longitude comes first as the X ordinate.
        /// </summary>
        public void RD2LatLonAlt(ICoordinate c)
        {
            double lat = 0;
            double lon = 0;
            double alt = 0;

            Core.Utils.Gis.RDNAP2LatLonAlt.rdnap2etrs(c.X, c.Y, c.Z, out lat, out lon, out alt);

            c.X = lon;
            c.Y = lat;
            c.Z = alt;
        }


        /// <summary>
        /// Nothing to undo, since this provider never edits data.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        /// <summary>
        /// Nothing is written back; the call always reports success.
        /// </summary>
        public bool Commit(IEditProviderLayer layer)
        {
            return true;
        }

        /// <summary>
        /// Default Styled Layer Descriptor, drawn in the layer colour
        /// </summary>
        public XmlDocument StyledLayerDescriptor
        {
            get
            {
                // Template whose two ${COLOR} placeholders set the line stroke and the point fill.
                // A second rule fills polygons whose "selected" attribute equals true.
                string sldXml =
                    @"<?xml version='1.0' encoding='ISO-8859-1'?>
<StyledLayerDescriptor version='1.0.0' 
		xsi:schemaLocation='http://www.opengis.net/sld StyledLayerDescriptor.xsd' 
		xmlns='http://www.opengis.net/sld' 
		xmlns:ogc='http://www.opengis.net/ogc' 
		xmlns:xlink='http://www.w3.org/1999/xlink' 
		xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'>
		<!-- a named layer is the basic building block of an sld document -->

	<NamedLayer>
		<Name>Default Line</Name>
		<UserStyle>
		    <!-- they have names, titles and abstracts -->
		  
			<Title>A boring default style</Title>
			<Abstract>A sample style that just prints out a green line</Abstract>
			<!-- FeatureTypeStyles describe how to render different features -->
			<!-- a feature type for lines -->

			<FeatureTypeStyle>
				<!--FeatureTypeName>Feature</FeatureTypeName-->
				<Rule>
					<Name>Rule 1</Name>
					<Title>Green Line</Title>
					<Abstract>A green line with a 2 pixel width</Abstract>

					<!-- like a polygonsymbolizer -->
					<LineSymbolizer>
						<Stroke>
							<CssParameter name='stroke'>${COLOR}</CssParameter>
						</Stroke>
					</LineSymbolizer>
					
					<PointSymbolizer>
						<Graphic>
							<Mark>
								<WellKnownName>square</WellKnownName>
								<Fill>
									<CssParameter name='fill'>${COLOR}</CssParameter>
								</Fill>
							</Mark>
							<Size>6</Size>
						</Graphic>
					</PointSymbolizer>
				</Rule>
                <Rule>
                    <Name>PropertyIsEqualTo</Name>
                    <Title>PropertyIsEqualTo</Title>
                    <Abstract>PropertyIsEqualTo</Abstract>
                    <ogc:Filter>
                        <ogc:PropertyIsEqualTo>
                            <ogc:PropertyName>selected</ogc:PropertyName>
                            <ogc:Literal>true</ogc:Literal>
                        </ogc:PropertyIsEqualTo>
                     </ogc:Filter>
                    <PolygonSymbolizer> 
                        <Fill>
                            <CssParameter name='fill'>
                                <ogc:Literal>yellow</ogc:Literal>
                            </CssParameter>
                        </Fill>
                    </PolygonSymbolizer>
                </Rule>
		    </FeatureTypeStyle>
		</UserStyle>
	</NamedLayer>
</StyledLayerDescriptor>";

                var sldXmlDocument = new XmlDocument();
                // The colour must be substituted before LoadXml, because the template text is
                // parsed only once per call.
                sldXml = sldXml.Replace("${COLOR}", _layerColorHex);
                sldXmlDocument.LoadXml(sldXml);
                // Each read builds a new document, so callers may change it without affecting
                // later reads.
                return sldXmlDocument;
            }
        }

        /// <summary>
        /// Since FDO is WYSIWYM no more that 1 layer will ever be returned
        /// </summary>
        /// <returns>0-1 count list of layer names</returns>
        public List<string> GetCADLayerNames()
        {
            // A new empty list is returned on every call; the CAD layer names are kept in
            // CADLayerNames, which Initialize fills.
            var layerNames = new List<string>();

            return layerNames;
        }

        /// <summary>
        /// Name of layer(PRIMARY or ALTERNATE KEY)
        /// </summary>
        public string Name
        {
            get
            {
                // A selected feature class wins. Otherwise the Url is used, and in split mode the
                // active CAD layer is appended; for example, Url "plan.dwg" with active layer
                // "walls" gives "plan.dwg - walls".
                if (_featureClass != null)
                {
                    return _featureClass.Name;
                }
                if(!SplitCADLayers)
                {
                    return Url;
                }
                return Url + " - " + ActiveCADLayerToRefresh;
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Only the connection is disposed; the cached schema collection and the feature lists
            // stay as they are.
            if (Connection != null)
            {
                Connection.Dispose();
            }
        }
        #endregion



        /// <summary>
        /// Gets the FDO FeatureSchemas
        /// </summary>
        public IEnumerable<string> FeatureSchemas
        {
            // Reading this may run the lazy DescribeSchema; with no connection it gives an empty
            // list.
            get { return this.FeatureSchemaCollection == null ? new List<string>() : this.FeatureSchemaCollection.Cast<FdoFeatureSchema>().Select(x => x.Name); }
        }

        /// <summary>
        /// Gets the FDO feature classes for a specific schema
        /// </summary>
        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            // As an iterator, this body runs only when the result is enumerated. Names are
            // compared case-sensitively, and an unknown schema yields nothing.
            var schema = FeatureSchemaCollection.Cast<FdoFeatureSchema>().FirstOrDefault(x => x.Name.Equals(featureSchema));
            if(schema != null)
            {
                foreach (var cls in schema.Classes.Cast<FdoFeatureClass>())
                {
                    yield return cls.Name;
                }
            }
        }

        /// <summary>
        /// Gets the FDO FeatureClass properties
        /// </summary>
        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            // Unlike GetFeatureClasses, this runs immediately. All kinds of properties are listed,
            // the geometry one included, and an unknown schema or class gives an empty list.
            var schema = FeatureSchemaCollection.Cast<FdoFeatureSchema>().FirstOrDefault(x => x.Name.Equals(featureSchema));
            if (schema != null)
            {
                var cls = schema.Classes.Cast<FdoFeatureClass>().FirstOrDefault(x => x.Name.Equals(className));
                if (cls != null)
                {
                    return cls.Properties.Cast<FdoPropertyDefinition>().Select(x => x.Name);
                }
            }
            return new List<string>();
        }
        #region ILayerDataProvider Members

        /// <summary>
        /// Resets the list of CAD layer names and the active layer. In split mode it then groups
        /// CADFeatures by their "LAYER" attribute, which Refresh and GetCADFeaturesForLayer read.
        /// </summary>
        public void Initialize()
        {
            // initialize list of CAD Layers and current CAD layer to refresh
            CADLayerNames = new List<string>();
            ActiveCADLayerToRefresh = string.Empty;

            //only if splitting CAD layers make separate lists of the features
            if (SplitCADLayers && CADFeatures != null)
            {
                foreach (Feature cadFeature in CADFeatures)
                {
                    //get layername
                    string cadLayerName = (string)cadFeature.Attributes["LAYER"];

                    //create key in list of features is not yet known
                    if (!_featuresPerCADLayer.ContainsKey(cadLayerName))
                    {
                        // A key and its name are added together on the first sighting, so
                        // CADLayerNames lists each layer once, in order of first appearance. For
                        // example, the layer sequence walls, roads, walls gives the names [walls,
                        // roads], with two features in walls.
                        _featuresPerCADLayer[cadLayerName] = new List<Feature>();
                        CADLayerNames.Add(cadLayerName);
                    }

                    //add feature to list
                    _featuresPerCADLayer[cadLayerName].Add(cadFeature);
                }
            }
        }

        #endregion
    }
}
