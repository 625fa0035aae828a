/*
 * Wraps an IFeatureReader as a read-only layer data provider. On the first Refresh it pulls every
 * feature from the reader in batches, reprojects each batch from the settings' input format to
 * WGS84, caches the result and hands the cached list to the layer. Schema, feature class and
 * attribute queries go to the reader when it implements the matching optional interface. Otherwise
 * they fall back to a single "Default" schema and one class named after the layer. Commit and
 * Rollback change nothing, and Dispose clears the cache and disposes the reader.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Core.Layers.DataProviders
{
    public class FeatureReaderProvider : ILayerDataProvider, ISupportAttributeScan, IHasAttributeDefinitions
    {
        /// <summary>
        /// Batch size for each Read call in ReadAll; a batch shorter than this is taken as the end
        /// of the data.
        /// </summary>
        private const int READS_PER_CYCLE = 105;

        /// <summary>
        /// Cache filled by ReadAll and reused by later Refresh calls; Dispose empties it.
        /// </summary>
        private readonly List<Feature> _features = new List<Feature>();
        private readonly IFeatureReader _reader;
        private readonly ILayerIOSettings _settings;

        public FeatureReaderProvider(IFeatureReader reader, ILayerIOSettings settings)
        {
            _reader = reader;
            _settings = settings;
        }

        /// <summary>
        /// The scan is passed on only when the reader supports it; otherwise the call has no
        /// effect.
        /// </summary>
        public void ScanForAttributes(int count)
        {
            if (_reader is ISupportAttributeScan)
            {
                (_reader as ISupportAttributeScan).ScanForAttributes(count);
            }
        }

        /// <summary>
        /// A new list is built on each get, so changes to it don't reach the reader.
        /// </summary>
        public List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _reader.AttributeDefinitions.ToList(); }
        }

        /// <summary>
        /// Reads until a batch comes back short. For example, 250 features give batches of 105, 105
        /// and 40, and reading stops after the third; with exactly 210, a third read returns
        /// nothing and ends the loop. Any exception is written to the console and ends reading, and
        /// batches already added stay in the cache.
        /// </summary>
        private void ReadAll()
        {
            var p = new ProjectionTransformProvider();
            // One transform from the settings' input format to WGS84 is built here and reused for
            // every batch.
            var t = p.Get(_settings.InputFormat, EPSG.WGS84, _settings);
            bool hasRead = true;
            while (hasRead)
            {
                try
                {
                    var res = _reader.Read(READS_PER_CYCLE);                    
                    _features.AddRange(t.Transform(res));
                    hasRead = res.Count() >= READS_PER_CYCLE;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    hasRead = false;
                }
            }
        }

        /// <summary>
        /// Prefers an explicit feature class name option, then the connection string's file name
        /// without extension, so "roads.shp" gives "roads". If FileInfo rejects the string, or
        /// neither option is set, it falls back to the reader's ToString.
        /// </summary>
        public string Name
        {
            get
            {
                if (_settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME))
                {
                    return _settings.Options[Constants.FEATURE_CLASS_NAME];
                }
                if (_settings.Options.ContainsKey(Constants.ConnectionString))
                { 
                    try { 
                        FileInfo fi = new FileInfo(_settings.Options[Constants.ConnectionString]);
                        return Path.GetFileNameWithoutExtension(fi.FullName);
                    }
                    catch (Exception) { }                    
                }
                return _reader.ToString();
            }
        }                  

        /// <summary>
        /// Taken from the settings' input format; assigning has no effect.
        /// </summary>
        public string Projection { get { return _settings.InputFormat.ToString(); } set {} }

        public string GeometryFieldName { get { return "Geometry"; } }

        public event System.EventHandler ConfigurationChanged;

        public ILayerConfiguration Configuration
        {
            get { return null; }
        }                               

        /// <summary>
        /// Without schema support in the reader, a single "Default" schema is reported, which pairs
        /// with the one class GetFeatureClasses returns from Name.
        /// </summary>
        public IEnumerable<string> FeatureSchemas
        {
            get {
                if (_reader is ISupportFeatureSchemaSelection)
                {
                    return (_reader as ISupportFeatureSchemaSelection).FeatureSchemas;
                }
                return new List<string>{ "Default" }; }
        }

        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            if (_reader is ISupportFeatureSchemaSelection)
            {
                return (_reader as ISupportFeatureSchemaSelection).GetFeatureClasses(featureSchema);
            }
            return new List<string> { Name };;
        }

        /// <summary>
        /// Without schema support, the arguments are ignored and every attribute name the reader
        /// defines is returned.
        /// </summary>
        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            if (_reader is ISupportFeatureSchemaSelection)
            {
                return (_reader as ISupportFeatureSchemaSelection).GetPropertiesForFeatureClass(featureSchema, className);
            }
            return _reader.AttributeDefinitions.Select(x=>x.Key); 
        }

        public void SetFeatureClass(string schema, string featureClass)
        {
            
            }

        /// <summary>
        /// Reads only while the cache is empty, so later calls hand over the same features without
        /// touching the reader; a source that yielded nothing is read again on each call.
        /// </summary>
        public bool Refresh(IProviderLayer layer)
        {
            if (_features.Count == 0)
                ReadAll();

            layer.ReplaceFeatures(_features);
            return true;
        }

        /// <summary>
        /// Nothing is edited through this provider, so Rollback and Commit both report success
        /// without touching the layer.
        /// </summary>
        public bool Rollback(IProviderLayer layer)
        {
            return true;
        }

        public bool Commit(IEditProviderLayer layer)
        {
            return true;
        }

        public bool AcceptsNewFeatures { get { return false; } }       

        /// <summary>
        /// The cache is cleared first, then the reader is disposed.
        /// </summary>
        public void Dispose()
        {
            _features.Clear();            
            _reader.Dispose();            
        }

        /// <summary>
        /// Builds a new document on each get. The ${COLOR} placeholder in the line stroke and point
        /// fill becomes "#FF0000" before parsing, and a second rule fills polygons yellow when
        /// their "selected" property equals "true".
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
                                <ogc:Literal>yellow</ogc:Literal>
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
    }
}
