/*
 * Backs an editable drone flight path layer in WGS84 that keeps no features itself: the layer owns
 * the features. Each Commit stamps the first feature that still has no attributes with a running
 * sequence number, roll, pitch and yaw of 0, and the current Altitude, Pitch and Yaw values.
 * Attribute definitions start as a fixed list of geometry, orientation and sequence fields, which
 * a constructor may replace. Refresh and Rollback change nothing, and a single "Default" schema
 * holds one class named after the layer.
 */
using System;
using System.Xml;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using System.Linq;
using System.Collections.Generic;

namespace Core.Layers.DataProviders
{
    public class FlightpathLayerDataProvider : ILayerDataProvider, IEditLayerDataProvider, IDisposable, IHasAttributeDefinitions 
    {
        /// <summary>
        /// Set by Dispose(bool); it only guards repeat calls and releases nothing.
        /// </summary>
        private bool _disposed;

        public FlightpathLayerDataProvider(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Name comes from the "name" option, else "Drone flightpath". A non-null attribute list in
        /// the settings replaces the default definitions, and that same list instance is kept
        /// rather than copied.
        /// </summary>
        public FlightpathLayerDataProvider(ILayerIOSettings settings)
        {
            if (settings != null && settings.Options != null && settings.Options.ContainsKey("name"))
            {
                Name = settings.Options["name"];
            }
            else
            {
                Name = "Drone flightpath";
            }
            if (settings != null && settings.AtrributeDefinitions != null)
            {
                _attrbs = settings.AtrributeDefinitions;
            }
        }

        /// <summary>
        /// Replaces the default definitions with the given ones, rebuilding each pair; a null list
        /// throws on the foreach.
        /// </summary>
        public FlightpathLayerDataProvider(string name, List<KeyValuePair<string, Type>> attribs)
        {
            Name = name;
            _attrbs.Clear();
            foreach (var c in attribs)
            {
                _attrbs.Add(new KeyValuePair<string, Type>((string)c.Key.Clone(), c.Value));
            }
        }           

        /// <summary>
        /// Default definitions used unless a constructor replaces them. The names match the
        /// attributes Commit adds, apart from Geometry, which Commit doesn't add.
        /// </summary>
        private readonly List<KeyValuePair<string, Type>> _attrbs = new List<KeyValuePair<string, Type>>
        {
            new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)) ,
            new KeyValuePair<string, Type>("Altitude", typeof(float)) ,
            new KeyValuePair<string, Type>("Roll",  typeof(float)) ,
            new KeyValuePair<string, Type>("Pitch",  typeof(float)) ,
            new KeyValuePair<string, Type>("Yaw",  typeof(float)) ,
            new KeyValuePair<string, Type>("Gimbal Pitch",  typeof(float)) ,
            new KeyValuePair<string, Type>("Gimbal Yaw", typeof(float)),
            new KeyValuePair<string, Type>("Sequence", typeof(int))
        };

        public event System.EventHandler ConfigurationChanged;

        public bool AcceptsNewFeatures
        {
            get { return true; }
        }

        /// <summary>
        /// Value written to the "Altitude" attribute by Commit; null writes 0.
        /// </summary>
        public float? Altitude { get; set; }

        /// <summary>
        /// Returns the live list, so callers can change the definitions through it; assigning has
        /// no effect.
        /// </summary>
        public List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _attrbs; }
            set{} 
        }
                
        public ILayerConfiguration Configuration
        {
            get { return null; }
        }
        
        public IEnumerable<string> FeatureSchemas
        {
            get 
            {
                return new List<string>{ "Default" }; 
            }
        }

        public string GeometryFieldName
        {
            get { return "Geometry"; }
        }

        public string Name { get; private set; }
        /// <summary>
        /// Feeds the "Gimbal Pitch" attribute in Commit, not "Pitch", which is always written as 0.
        /// </summary>
        public float? Pitch { get; set; }
        public string Projection { get { return EPSG.WGS84.ToString(); } set {} }

        /// <summary>
        /// Built anew on each get. ${COLOR} becomes "#FF0000" for line strokes and point marks, and
        /// polygons whose "selected" property equals "true" are filled red.
        /// </summary>
        public XmlDocument StyledLayerDescriptor
        {
            get
            {
                const string sld = @"<?xml version='1.0' encoding='ISO-8859-1'?>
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
                                <ogc:Literal>red</ogc:Literal>
                            </CssParameter>
                        </Fill>
                    </PolygonSymbolizer>
                </Rule>
		    </FeatureTypeStyle>
		</UserStyle>
	</NamedLayer>
</StyledLayerDescriptor>";
                XmlDocument doc = new XmlDocument();
                string s = sld.Replace("${COLOR}", "#FF0000");
                doc.LoadXml(s);
                return doc;
            }
        }

        /// <summary>
        /// Feeds "Gimbal Yaw" in Commit; the "Yaw" attribute itself is written as 0.
        /// </summary>
        public float? Yaw { get; set; }

        /// <summary>
        /// Next sequence number: starts at 0 and grows by one for each committed feature over the
        /// provider's lifetime.
        /// </summary>
        private int _seqid = 0;

        /// <summary>
        /// Only the first feature with no attributes is filled per call. If two points are added
        /// before one Commit, the first gets Sequence 0 and the second stays bare until the next
        /// Commit gives it 1. With no bare feature, nothing changes and true is still returned.
        /// </summary>
        public bool Commit(IEditProviderLayer layer)
        {
            var f = layer.FeatureCollection.Features.Select(x => x).Where(x => x.Attributes.Count == 0).FirstOrDefault();
            if (f != null)
            {
                f.Attributes.AddAttribute("Sequence", _seqid++); ;
                f.Attributes.AddAttribute("Roll", 0);
                f.Attributes.AddAttribute("Pitch", 0);
                f.Attributes.AddAttribute("Yaw", 0);
                f.Attributes.AddAttribute("Altitude", Altitude.HasValue ? Altitude.Value : 0f);
                f.Attributes.AddAttribute("Gimbal Pitch", Pitch.HasValue ? Pitch.Value : 0f);
                f.Attributes.AddAttribute("Gimbal Yaw", Yaw.HasValue ? Yaw.Value : 0f);
            }
            return true;
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return new List<string> { Name };
        }

        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            return _attrbs.Select(x => x.Key);
        }

        /// <summary>
        /// The layer holds the features, so there is nothing to reload or undo here; Refresh and
        /// Rollback both report success.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            return true;
        }

        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        public void SetFeatureClass(string schema, string featureClass)
        {            
        }

        /// <summary>
        /// Sets the flag on the first call; later calls return at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) { return; }
            _disposed = true;
        }
    }
}
