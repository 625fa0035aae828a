/*
 * Serves a fixed, in-memory list of NTS features handed to the constructor: Refresh pushes that
 * same list into the display layer on every call, while Commit, Rollback and Dispose do nothing,
 * and Commit and Rollback report success. It accepts no new features and exposes no configuration,
 * schemas, classes or properties. It supplies a built-in SLD style for rendering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Core.Layers.Interfaces;
using Core.Layers.Utils;
using NetTopologySuite.Features;

namespace Core.Layers.DataProviders
{
    /// <summary>
    /// Read-only provider for features already held in memory; Name, Projection and the
    /// schema-related members are virtual, so subclasses can override them.
    /// </summary>
    public class StaticLayerDataProvider : ILayerDataProvider
    {
        /// <summary>
        /// Kept by reference as given, so whatever the list holds when Refresh runs is what that
        /// refresh passes on.
        /// </summary>
        private readonly List<Feature> _features;
        #region ILayerDataProvider Members

        /// <summary>
        /// Never assigned, so it stays null.
        /// </summary>
        public string GeometryFieldName { get; private set; }

        /// <summary>
        /// Declared for the interface but never raised, since there is no configuration.
        /// </summary>
        public event EventHandler ConfigurationChanged;

        public ILayerConfiguration Configuration
        {
            // No configuration object exists; callers receive null.
            get { return null; }
        }

        public virtual string Name
        {
            get;
            set;
        }

        public virtual string Projection
        {
            get;
            set;
        }

        public bool AcceptsNewFeatures
        {
            // Features cannot be added to this layer.
            get { return false; }
        }

        /// <summary>
        /// Gets the featureschema packages from the provider.
        /// </summary>
        /// <remarks>Eases locating the featureclass name.</remarks>
        public virtual IEnumerable<string> FeatureSchemas
        {
            // Here and in the two methods below, empty lists mean no schema, class or property
            // names are offered; overrides can supply them.
            get { return new List<string>(); }
        }

        /// <summary>
        /// Stores the list without copying it; a null list is passed on unchanged to Refresh.
        /// </summary>
        public StaticLayerDataProvider(string name, string projection, List<Feature> features)
        {
            Name = name;
            Projection = projection;
            _features = features;
        }

        /// <summary>
        /// Gets the classes from the specified package of class types of the FeatureProvider.
        /// </summary>
        public virtual IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return new List<string>();
        }

        /// <summary>
        /// Gets a list of properties available for the specified featureclass.
        /// </summary>
        /// <param name="featureSchema">The featureClasses package.</param>
        /// <param name="className">The featureClass to look up in.</param>
        public virtual IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            return new List<string>();
        }

        /// <summary>
        /// Choosing a feature class has no effect on a fixed list.
        /// </summary>
        public void SetFeatureClass(string schema, string featureClass)
        {
            //Do nothing
        }

        /// <summary>
        /// Gets the StyledLayerDescriptor (SLD) for the layer
        /// </summary>
        /// <value>The SLD.</value>
        public XmlDocument StyledLayerDescriptor
        {
            // Same template as the SpatiaLite provider's style except that the selected-feature
            // polygon fill is yellow instead of red; a new document is parsed on every read.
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
                    "                                <ogc:Literal>yellow</ogc:Literal>\r\n" +
                    "                            </CssParameter>\r\n" +
                    "                        </Fill>\r\n" +
                    "                    </PolygonSymbolizer>\r\n" +
                    "                </Rule>\r\n" +
                    "		    </FeatureTypeStyle>\r\n" +
                    "		</UserStyle>\r\n" +
                    "	</NamedLayer>\r\n" +
                    "</StyledLayerDescriptor>";
                var doc = new XmlDocument();
                // Both placeholder occurrences become #FF0000, setting the line stroke and the
                // square point fill.
                sld = sld.Replace("${COLOR}", "#FF0000");
                doc.LoadXml(sld);
                return doc;
            }
        }

        /// <summary>
        /// Nothing is reloaded; each call passes the stored list as it is and returns true.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            // Replace the features with the existing features
            layer.ReplaceFeatures(_features);
            return true;
        }

        /// <summary>
        /// There are no pending edits to discard or write, so Rollback and Commit both just return
        /// true.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        public bool Commit(IEditProviderLayer layer)
        {
            return true;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The provider holds only the feature list, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
