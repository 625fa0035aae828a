/*
 * Loads features of one chosen feature type from a WFS endpoint into a provider layer. Call
 * Connect first to create the client and fetch the feature types, then SetFeatureClass to choose
 * one, then Refresh to load it. Refresh builds an optional bounding box from the extents of the
 * layers named in AdvancedOptions.NearLayers, fetches features on a thread-pool thread, converts
 * them from RD when Projection says so, and replaces the layer's features. The provider never
 * rolls back or writes back. WfsLayerProviderConfiguration holds the feature limit, and when the
 * string constructor was used its change event is forwarded as ConfigurationChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using WFSClient;

namespace Core.Layers.DataProviders
{
    /// <summary>
    /// WFS layer provider implementation
    /// </summary>
    public class WfsLayerProvider : IAdvancedLayerDataProvider
    {
        /// <summary>
        /// Absolute endpoint address; Name returns it, and Connect builds the client from it.
        /// </summary>
        private Uri _url;
        /// <summary>
        /// Null until Connect runs; Schema, GetFeatureClasses, GetPropertiesForFeatureClass,
        /// SetFeatureClass and the fetch in Refresh all read it.
        /// </summary>
        private WFSClient.WFSClient _client;
        /// <summary>
        /// Null until SetFeatureClass finds a match; Refresh returns false while it is null, and
        /// GeometryFieldName reads its properties.
        /// </summary>
        private FeatureType _selectedFeatureType;
        private WfsLayerProviderConfiguration _configuration = new WfsLayerProviderConfiguration();
        private IAdvancedOptions _advancedOptions = new AdvancedOptions();

        #region IProviderLayer Members

        #region IAdvancedLayerDataProvider Members

        public string GeometryFieldName
        {
            get
            {
                // Geometry properties are taken to be those whose value type starts with the gml:
                // prefix.
                var geomProperties = _selectedFeatureType.Properties.Where(x => x.ValueType.StartsWith("gml:"));
                // A name is returned only for exactly one geometry property; with none or with
                // several the result is null.
                if(geomProperties.Count() == 1)
                {
                    return geomProperties.First().Name;
                }
                return null;
            }
        }

        #endregion

        public event EventHandler ConfigurationChanged;

        public ILayerConfiguration Configuration
        {
            get { return _configuration; }
        }

        public string Name
        {
            get { return _url.AbsoluteUri; }
        }

        /// <summary>
        /// Gives the namespace prefix of the first feature type, e.g. a type named ns:roads yields
        /// ns, and a name with no colon is returned whole.
        /// </summary>
        public string Schema
        {
            get
            {
                if (_client == null)
                {
                    throw new InvalidOperationException("Open a connection first");
                }

                // An empty feature type list yields an empty string rather than an exception.
                if (_client.FeatureTypes.Any())
                {
                    return _client.FeatureTypes.First().Name.Split(':').First();
                }
                return "";
            }
        }

        #endregion

        /// <summary>
        /// The string form may carry a FeatureServer= prefix; it is removed, and the rest must be
        /// an absolute URI or the Uri constructor throws.
        /// </summary>
        public WfsLayerProvider(ILayerManager layerManager, string url)
        {
            _layerManager = layerManager;
            var _url_corrected = url.StartsWith("FeatureServer=") ? url.Substring("FeatureServer=".Length) : url;
            _url = new Uri(_url_corrected, UriKind.Absolute);
            // Only this constructor, and the settings one that chains to it, forward limit changes
            // as ConfigurationChanged.
            _configuration.MaximumFeaturesChanged += _configuration_MaximumFeaturesChanged;
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so a handler removed in between
        /// is not called through a null reference.
        /// </summary>
        void _configuration_MaximumFeaturesChanged(object sender, EventArgs e)
        {
            var handler = ConfigurationChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// This overload keeps the Uri as given and does not subscribe to MaximumFeaturesChanged.
        /// </summary>
        public WfsLayerProvider(ILayerManager layerManager, Uri url)
        {
            _layerManager = layerManager;
            _url = url;
        }

        /// <summary>
        /// Takes the address from the ConnectionString option and sets Projection from the input
        /// format's text.
        /// </summary>
        public WfsLayerProvider(ILayerManager layerManager, ILayerIOSettings settings) : this(layerManager, settings.Options[Constants.ConnectionString])
        {
            this.Projection = settings.InputFormat.ToString();
        }

        #region IProviderLayer Members
        /// <summary>
        /// Returns true as soon as the fetch is queued, before any features arrive; the layer is
        /// filled later on a thread-pool thread.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            if (_selectedFeatureType == null)
            {
                return false;
            }

            // Stays null when no near layers are found, and the fetch then gets no bounding box.
            Envelope boundingBox = null;
            // Near layers are matched by name against the AdvancedOptions.NearLayers list, in a
            // copy of the manager's layers.
            var nearLayers =
                _layerManager.CopyLayers().Where(x => AdvancedOptions.NearLayers.Contains(x.Name));
            // The first near layer's refreshed extent starts the box, and each further near
            // layer's extent is added to it.
            if (nearLayers.Any())
                {
                var firstLayer = nearLayers.First();
                    firstLayer.FeatureCollection.RefreshExtent();
                    boundingBox = firstLayer.FeatureCollection.Extent;
                foreach (var nearLayer in nearLayers.Skip(1))
                        {
                    nearLayer.FeatureCollection.RefreshExtent();
                    boundingBox.ExpandToInclude(nearLayer.FeatureCollection.Extent);
                        }

                // This check is case-sensitive, unlike the one on the fetched features; the box
                // corners are converted from lat/lon to RD.
                if (!string.IsNullOrEmpty(Projection) && Projection.Equals("RD"))
                {
                    var env = new Envelope(boundingBox.MinX, boundingBox.MaxX, boundingBox.MinY, boundingBox.MaxY);
                    env = TransformToRD(env);
                    boundingBox = new Envelope(env);
                }

                // The box diagonal is added on each side at half its length, e.g. a 30 by 40 box
                // has diagonal 50 and grows by 25 on every side to 80 by 90.
                var zoomFactor = Math.Sqrt(Math.Pow(boundingBox.MinX - boundingBox.MaxX, 2) + Math.Pow(boundingBox.MinY - boundingBox.MaxY, 2));
                boundingBox.ExpandBy(zoomFactor * 0.5);
            }

            // Fetch and layer update run off the calling thread, so the caller is not blocked on
            // the network request.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    // The limit comes from the configuration, and Unlimited is passed as null.
                    var featureCollection = _client.RetrieveFeatures(new List<FeatureType> { _selectedFeatureType}, null, boundingBox, MapMaximumFeatures(_configuration.MaximumFeatures)).ToList();

                // When Projection is RD, in any case, each fetched geometry is converted from RD
                // to lat/lon before it reaches the layer.
                if (Projection != null && Projection.Equals("RD", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Feature vFeature in featureCollection)
                    {
                        vFeature.Geometry = Transform(vFeature.Geometry, null);
                    }
                }

                // The layer's features are replaced, then its extent is recomputed and it is
                // redrawn.
                layer.ReplaceFeatures(featureCollection);
                layer.FeatureCollection.RefreshExtent();
                layer.Invalidate();
                }
                catch (Exception ex)
                {
                    // Any failure is only written to debug output, and the layer keeps its
                    // previous features.
                    System.Diagnostics.Debug.WriteLine(ex);
                }
                    });
            return true;
        }

        /// <summary>
        /// Unlimited maps to null; any other value is passed on as its numeric enum value.
        /// </summary>
        private static int? MapMaximumFeatures(MaximumFeatures maximumFeatures)
        {
            if (maximumFeatures == MaximumFeatures.Unlimited)
            {
                return null;
            }
            return (int)maximumFeatures;
        }

        /// <summary>
        /// Rollback throws, since this provider keeps no local changes.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Commit reports success without sending anything back to the server.
        /// </summary>
        public bool Commit(IEditProviderLayer layer)
        {
            return true;
        }

        public XmlDocument StyledLayerDescriptor
        {
            get
            {
                string documentstring = @"<?xml version='1.0' encoding='ISO-8859-1'?>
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
                var sld = new XmlDocument();
                // Each ${COLOR} placeholder is replaced with a fixed hex colour before parsing,
                // and a new document is built on each read.
                documentstring = documentstring.Replace("${COLOR}", "#FF0000");
                sld.LoadXml(documentstring);
                return sld;
            }
        }

        /// <summary>
        /// Transform coordinates in lat lon to rd
        /// </summary>
        /// <param name="geometry">geometry</param>
        private IGeometry TransformToRD(IGeometry geometry)
        {
            // A NaN Z is set to 0 first, since the converter takes a height value.
            foreach (Coordinate c in geometry.Coordinates)
            {
                if (double.IsNaN(c.Z)) c.Z = 0;
                LatLonAlt2RD(c);
            }
            return geometry;
        }

        /// <summary>
        /// Only the two corners are converted, each with Z 0, and a new envelope is built from the
        /// converted points.
        /// </summary>
        private Envelope TransformToRD(Envelope envelope)
        {
            var lowerleft = new NetTopologySuite.Geometries.CoordinateZ(envelope.MinX, envelope.MinY, 0);
            var upperright = new NetTopologySuite.Geometries.CoordinateZ(envelope.MaxX, envelope.MaxY, 0);
            LatLonAlt2RD(lowerleft);
            LatLonAlt2RD(upperright);

            return new Envelope(lowerleft, upperright);

        }

        /// <summary>
        /// Transform coordinates in rd to lat lon
        /// </summary>
        /// <param name="geometry">geometry</param>
        private IGeometry Transform(IGeometry geometry, ICoordinateTransformation trans)
        {
            // The trans argument is not used; each coordinate goes through RD2LatLonAlt, and the
            // geometry that was passed in is returned.
            foreach (Coordinate c in geometry.Coordinates)
            {
                if (double.IsNaN(c.Z)) c.Z = 0;
                RD2LatLonAlt(c);
            }
            return geometry;
        }

        /// <summary>
        /// Transform coordinates in rd to lat lon
        /// </summary>
        /// <param name="c">coordinate</param>
        public void RD2LatLonAlt (Coordinate c)
        {
            // Outputs from rdnap2etrs are written crossed over: the second goes to X and the first
            // to Y, with Z taken as the third.
            double x = 0, y = 0, z = 0;
            RDNAP2LatLonAlt.rdnap2etrs(c.X, c.Y, c.Z, out x, out y, out z);
            c.X = y;
            c.Y = x;
            c.Z = z;
        }

        public void LatLonAlt2RD(Coordinate c)
        {
            double x = 0, y = 0, z = 0;
            // The inverse passes Y before X into etrs2rdnap and stores its outputs in order as X,
            // Y and Z.
            RDNAP2LatLonAlt.etrs2rdnap(c.Y, c.X, c.Z, out x, out y, out z);
            c.X = x;
            c.Y = y;
            c.Z = z;
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {

        }

        #endregion

        #region IAdvancedLayerDataProvider Members

        /// <summary>
        /// Replaces any earlier client; the result is false when the server lists no feature types.
        /// </summary>
        public bool Connect()
        {
            _client = new WFSClient.WFSClient(_url);
            return _client.FeatureTypes.Any();
        }

        /// <summary>
        /// This is an iterator, so Schema, and its exception before Connect, runs only when the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<string> FeatureSchemas
        {
            get
            {
                yield return Schema;
            }
        }

        /// <summary>
        /// The schema argument is ignored; every feature type name from the client is returned.
        /// </summary>
        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return _client.FeatureTypes.Select(x => x.Name);
        }

        /// <summary>
        /// Matches the class name exactly and ignores the schema; an unknown name or a type without
        /// properties gives an empty list.
        /// </summary>
        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            var ft = _client.FeatureTypes.FirstOrDefault(x => x.Name == className);
            if (ft == null || ft.Properties == null)
            {
                return new List<string>();
            }
            return ft.Properties.Select(x => x.Name);
        }

        public string Projection { get; set; }

        /// <summary>
        /// Matching is case-insensitive; with no match the selection becomes null and later Refresh
        /// calls return false.
        /// </summary>
        public void SetFeatureClass(string schema, string featureClass)
        {
            _selectedFeatureType = _client.FeatureTypes.FirstOrDefault(x => x.Name.Equals(featureClass, StringComparison.OrdinalIgnoreCase));
        }


        /// <summary>
        /// Always false: this provider only reads from the server.
        /// </summary>
        public bool AcceptsNewFeatures { get { return false; } }

        private ILayerManager _layerManager;


        public IAdvancedOptions AdvancedOptions
        {
            get { return _advancedOptions; }
        }
        #endregion
    }

    /// <summary>
    /// Holds the feature limit for WFS fetches and raises MaximumFeaturesChanged when the value
    /// actually changes.
    /// </summary>
    public class WfsLayerProviderConfiguration: ILayerConfiguration
    {
        [Display(Name="Maximum features")]
        public MaximumFeatures MaximumFeatures
        {
            get { return _maximumFeatures; }
            set
            {
                // Setting the current value again raises no event.
                if(_maximumFeatures != value)
                {
                    _maximumFeatures = value;
                    var handler = MaximumFeaturesChanged;
                    if(handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
            }
        }
        /// <summary>
        /// The default limit is L5000 until it is changed.
        /// </summary>
        private MaximumFeatures _maximumFeatures = MaximumFeatures.L5000;
        
        public event EventHandler MaximumFeaturesChanged;
    }
}
