/*
 * Layer data provider with no backing store. Commit, Rollback and Refresh report success without
 * doing anything, schema and class queries return empty lists, projection and geometry field are
 * empty strings, and Configuration is null. The only real content is a fixed style document built
 * on each read of StyledLayerDescriptor. The trash layer builds it with acceptsFeatures false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Core.Layers.Interfaces;

namespace Core.Layers.DataProviders
{
    public class VoidEditLayerDataProvider : IEditLayerDataProvider
    {
        /// <summary>
        /// The name is fixed at construction and has no setter, so Name stays as given.
        /// </summary>
        private string _name="";
        private bool _acceptsFeatures=true;

        /// <summary>
        /// With this constructor AcceptsNewFeatures starts as true.
        /// </summary>
        public VoidEditLayerDataProvider(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Chains to the name constructor, then overrides the default true for AcceptsNewFeatures.
        /// </summary>
        public VoidEditLayerDataProvider(string name, bool acceptsFeatures) : this(name)
        {
            _acceptsFeatures = acceptsFeatures;
        }

        /// <summary>
        /// Nothing is stored, so there is nothing to undo and the result is always true.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        public bool Commit(IEditProviderLayer layer)
        {
            return true;
        }

        /// <summary>
        /// Unlike the other members, this flag can be changed after construction through its
        /// setter.
        /// </summary>
        public bool AcceptsNewFeatures
        {
            get
            {
                return _acceptsFeatures;
            }
            set
            {
                _acceptsFeatures = value;
            }
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The setter discards the value, so Projection reads as an empty string whatever is
        /// assigned.
        /// </summary>
        public string Projection
        {
            get
            {
                return "";
            }
            set { }
        }

        public string GeometryFieldName
        {
            get { return ""; }
        }

        /// <summary>
        /// Returns null, so callers that read configuration from this provider get no object.
        /// </summary>
        public ILayerConfiguration Configuration
        {
            get
            {
                return null;
            }
        }

        public event EventHandler ConfigurationChanged;

        /// <summary>
        /// A new empty list is returned on each read, so callers can enumerate it but find no
        /// schemas.
        /// </summary>
        public IEnumerable<string> FeatureSchemas
        {
            get
            {
                return new List<string>();
            }
        }

        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return new List<string>();
        }

        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            return new List<string>();
        }

        public void  SetFeatureClass(string schema, string featureClass)
        {
        }

        /// <summary>
        /// Each read parses the style text again and returns a new XmlDocument, so changes to one
        /// returned document do not affect later reads.
        /// </summary>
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
                // The document has one line and point rule in a single colour, plus a rule that
                // fills polygons yellow when the selected property equals true.
                var sld = new XmlDocument();
                // Every ${COLOR} placeholder is replaced with one fixed hex colour before parsing,
                // because the raw text cannot be used as the stroke and fill values.
                documentstring = documentstring.Replace("${COLOR}", "#FF0000");
                sld.LoadXml(documentstring);
                return sld;
            }
        }

        /// <summary>
        /// Always succeeds; there is no source to reload features from.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            return true;
        }

        public void Dispose()
        {
        }
    }
}
