/*
 * Backs an editable sketch layer: it supplies a name, a fixed WGS84 projection, a set of attribute
 * definitions and a styling document, but stores no features itself. Commit, Rollback and Refresh
 * all return true without touching the layer, so the features stay wherever the layer keeps them.
 * Attribute definitions default to a geometry entry and a COLOR entry. The constructors can
 * replace them either with a copied list or with the list from IO settings. ConfigurationChanged
 * only maintains a thread-safe subscriber list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;

using System.Xml;

using Core.Layers.Interfaces;
using GeoAPI.Geometries;

namespace Core.Layers.DataProviders
{
	public class SketchesLayerDataProvider : IEditLayerDataProvider, IHasAttributeDefinitions
	{
		List<KeyValuePair<string, Type>> _attrbs = new List<KeyValuePair<string, Type>>()
		{
			new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)),
			new KeyValuePair<string, Type>("COLOR", typeof(Color)),
		};

		EventHandler _cc;
		public event EventHandler ConfigurationChanged
		{
			add
			{
				// Compare-and-swap loop: it retries whenever another thread replaced _cc between
				// the read and the exchange, so no subscription is lost.
				var handler = _cc;
				EventHandler initialHandler;
				do
				{
					initialHandler = handler;
					var newEvent = (EventHandler)Delegate.Combine(initialHandler, value);
					handler = Interlocked.CompareExchange(ref _cc, newEvent, initialHandler);
				} while (handler != initialHandler);
			}
			remove
			{
				var handler = _cc;
				EventHandler initialHandler;
				do
				{
					initialHandler = handler;
					var newEvent = (EventHandler)Delegate.Remove(initialHandler, value);
					handler = Interlocked.CompareExchange(ref _cc, newEvent, initialHandler);
				} while (handler != initialHandler);
			}
		}

		/// <summary>
		/// Assignments are ignored; the list changes only through the constructors or by mutating
		/// the returned list in place.
		/// </summary>
		public List<KeyValuePair<string, Type>> AttributeDefinitions { get { return _attrbs; } set { } }


		public SketchesLayerDataProvider()
		{
			Name = "Sketches Layer";
		}

		public void RebuildAttributeDefinitions()
		{

		}

		public SketchesLayerDataProvider(string name)
		{
			Name = name;
		}

		public SketchesLayerDataProvider(string name, List<KeyValuePair<string, Type>> attribs)
		{
			Name = name;
			// Clear drops the two default entries, so the result holds exactly the caller's
			// definitions, copied entry by entry into this instance's own list so later changes to
			// attribs do not show here.
			_attrbs.Clear();
			foreach (var item in attribs)
				_attrbs.Add(new KeyValuePair<string, Type>((string)item.Key.Clone(), item.Value));
		}


		public SketchesLayerDataProvider(ILayerIOSettings settings)
		{
			// Each null check falls through to the default name, so null settings, null options or
			// a missing "name" option still yield "Sketches Layer".
			if (settings != null && settings.Options != null && settings.Options.ContainsKey("name"))
				Name = settings.Options["name"];
			else Name = "Sketches Layer";
			if (settings != null && settings.AtrributeDefinitions != null)
			{
				// Unlike the attribute-list constructor, this keeps the settings' list itself
				// rather than a copy, so changes made through either reference are seen by both.
				_attrbs = settings.AtrributeDefinitions;
			}
		}


		public bool Rollback(IProviderLayer layer)
		{
			return true;
		}

		public bool Commit(IEditProviderLayer layer)
		{
			return true;
		}

		public bool AcceptsNewFeatures { get { return true; } }
		public string Name { get; private set; }
		/// <summary>
		/// Always reports WGS84; the setter discards values, so the projection cannot be changed.
		/// </summary>
		public string Projection { get { return EPSG.WGS84.ToString(); } set { } }
		public string GeometryFieldName { get { return "Geometry"; } }

		public ILayerConfiguration Configuration { get { return null; } }

		public IEnumerable<string> FeatureSchemas
		{
			get { return new List<string>() { "Default" }; }
		}

		public IEnumerable<string> GetFeatureClasses(string featureSchema)
		{
			return new List<string>() { Name };
		}

		public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
		{
			return _attrbs.Select(x => x.Key);
		}

		public void SetFeatureClass(string schema, string featureClass)
		{
		}

		/// <summary>
		/// Nothing to reload: returns true and leaves the layer's features as they are.
		/// </summary>
		public bool Refresh(IProviderLayer layer)
		{
			return true;
		}

		public void Dispose()
		{
		}

		public XmlDocument StyledLayerDescriptor
		{
			get
			{
				// Two rules: the first draws lines and 6-pixel square points in the ${COLOR}
				// placeholder color; the second fills polygons red when the feature's selected
				// property equals true.
				var sld = @"<?xml version='1.0' encoding='ISO-8859-1'?>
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
				// A new XmlDocument is built on each read, so a caller may change the returned
				// document without affecting later reads.
				var ret = new XmlDocument();
                // The placeholder is filled with one fixed red, "#FF0000" as produced by
                // ColorTranslator.ToHtml, for every feature the style applies to.
                sld = sld.Replace("${COLOR}", ColorTranslator.ToHtml(Color.FromArgb(255, 0, 0)));
				ret.LoadXml(sld);
				return ret;
			}
		}
    }
}
