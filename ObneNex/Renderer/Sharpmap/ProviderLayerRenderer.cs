/*
 * Builds a provider layer's SharpMap vector style from its Styled Layer Descriptor XML, with layer
 * options that can override colours and draw points as an icon. SetStyle applies the icon options
 * first. It then reads the point, line and polygon symbolizers in that order into one VectorStyle
 * assigned to vlayer. Icons load through CreateBitmap, which resolves relative names against an
 * Icons folder beside the entry assembly. An exception while reading the descriptor gives the
 * layer a default VectorStyle.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using GeoAPI.Geometries;
using ObneNex.Properties;
using SharpMap;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace ObneNex.Renderer.Sharpmap
{
	internal class ProviderLayerRenderer : AbstractVectorLayerRenderer
    {
		/// <summary>
		/// Taken from the layer in the constructor. When it is null, SetStyle leaves vlayer.Style
		/// unchanged.
		/// </summary>
		private XmlDocument _styledlayerdescriptor;
	    private static string _resourceLocation = InitResourceLocation();
		private System.Drawing.Bitmap _layerIcon;
		/// <summary>
		/// Stays 1.0 unless the layer-icon-scale option sets it; IconStyle applies it as the symbol
		/// scale.
		/// </summary>
		private double _layerIconScale = 1.0;

        public ProviderLayerRenderer(IProviderLayer layer)
            : base(layer, layer.Name)
        {
            _styledlayerdescriptor = layer.StyledLayerDescriptor;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Theme callback, installed only when layer-icon is set. A point row gets the icon with
        /// the configured scale, and its Y offset is reduced by half the icon height, e.g. by 16
        /// for a 32 px icon. Other geometries get null.
        /// </summary>
        public SharpMap.Styles.VectorStyle IconStyle(FeatureDataRow row)
        {
            SharpMap.Styles.VectorStyle style = null;

            OgcGeometryType geometryType = row.Geometry.OgcGeometryType;
            switch (geometryType)
            {
                case OgcGeometryType.Point:
                    style = new VectorStyle();
                    style.Symbol = _layerIcon;
                    style.SymbolScale = (float)_layerIconScale;
                    style.SymbolOffset = new System.Drawing.PointF(style.SymbolOffset.X, style.SymbolOffset.Y - style.Symbol.Height / 2);
                    break;
            }

            return style;
        }

        /// <summary>
        /// Relative names are joined to the Icons folder, e.g. pin.png becomes Icons\pin.png beside
        /// the entry assembly, while rooted paths are kept. A missing file yields the built-in
        /// unknown image.
        /// </summary>
        private static Bitmap CreateBitmap(string fileName)
	    {
	        if (!Path.IsPathRooted(fileName))
                fileName = Path.Combine(_resourceLocation, fileName);

            if (File.Exists(fileName))
                return (Bitmap) Image.FromFile(fileName);

            return Resources.unknown;
	    }
        private static string InitResourceLocation()
                 {
                    string directoryName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    return Path.Combine(directoryName, @"Icons");
                 }

        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

		    //check for color in layer symbology.
			bool layerHasCaptureColor = Options.ContainsKey("layer-color");
		    // layer-color overrides the SLD stroke, the point outline and the polygon outline;
		    // fill-color overrides the SLD fill for points and polygons.
		    bool layerHasFillColor = Options.ContainsKey("fill-color");

			//get the layer icon from options, if any.
            if(Options.ContainsKey("layer-icon-scale"))
		        _layerIconScale = (double)Options["layer-icon-scale"];

            // The icon scale read above must be a boxed double for its cast. With layer-icon set,
            // the theme asks IconStyle for each row's style, yet the descriptor style below is
            // still built and assigned.
            if (Options.ContainsKey("layer-icon"))
		    {
				_layerIcon = CreateBitmap(Options["layer-icon"] as string);
                vlayer.Theme = new CustomTheme(IconStyle);
		    }

            try
            {

                // Collects the whole style and is assigned to vlayer only at the end, so a failure
                // never leaves a half-built style on the layer.
                VectorStyle targetVectorStyle = new VectorStyle();
                targetVectorStyle.Enabled = Visible;

                if (_styledlayerdescriptor != null)
                {
                    XmlNamespaceManager mNamespaceMan = new XmlNamespaceManager(_styledlayerdescriptor.NameTable);
                    mNamespaceMan.AddNamespace("sld", "http://www.opengis.net/sld");
                    mNamespaceMan.AddNamespace("ogc", "http://www.opengis.net/ogc");
                    mNamespaceMan.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
                    mNamespaceMan.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

                    //get the point style
                    XmlNode pointstyle = _styledlayerdescriptor.SelectSingleNode("//sld:PointSymbolizer/sld:Graphic", mNamespaceMan);
                    if (pointstyle != null)
                    {
                        XmlNode fillnode =
                            pointstyle.SelectSingleNode("sld:Mark/sld:Fill/sld:CssParameter[@name='fill']",
                                                        mNamespaceMan);
                        // A missing fill, size or WellKnownName skips only the point symbol; the
                        // line and polygon parts and vlayer.Style are still set.
                        if (fillnode == null)
                            goto linestyle;

                        // Fill comes from fill-color if present, else from the SLD fill text
                        // parsed by ColorTranslator.FromHtml, e.g. #FF0000 is red. The outline
                        // uses layer-color, or else the fill colour.
                        System.Drawing.Color fillcolor = layerHasFillColor
                                                            ? (Color) (Options["fill-color"])
                                                            : System.Drawing.ColorTranslator.FromHtml(fillnode.InnerText);
                        Color capturecolor = layerHasCaptureColor
                                                            ? (Color) (Options["layer-color"])
                                                            : fillcolor;

                        System.Drawing.Brush outbrush = new System.Drawing.SolidBrush(fillcolor);
                        System.Drawing.Pen outpen = new System.Drawing.Pen(capturecolor);

                        XmlNode mysize = pointstyle.SelectSingleNode("sld:Size", mNamespaceMan);
                        if (mysize == null)
                            goto linestyle;

                        // A non-integer size throws into the catch; Size 8 gives an 8×8 bitmap.
                        int size = int.Parse(mysize.InnerText);
                        System.Drawing.Bitmap mybitmap = new System.Drawing.Bitmap(size, size);
                        System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(mybitmap);

                        XmlNode iconname = pointstyle.SelectSingleNode("sld:Mark/sld:WellKnownName", mNamespaceMan);
                        if (iconname == null)
                            goto linestyle;

                        // One pixel smaller than the bitmap, so the outline's right and bottom
                        // edges stay inside it; e.g. size 8 spans 0,0 to 7,7.
                        System.Drawing.Rectangle myrect = new System.Drawing.Rectangle(0, 0, size - 1, size - 1);
                        // Only square gives a rectangle; every other WellKnownName, such as circle
                        // or triangle, is drawn as an ellipse.
                        switch (iconname.InnerText)
                        {
                            case "square":
                                g.FillRectangle(outbrush, myrect);
                                g.DrawRectangle(outpen, myrect);
                                break;
                            default:
                                g.FillEllipse(outbrush, myrect);
                                g.DrawEllipse(outpen, myrect);
                                break;
                        }

                        targetVectorStyle.Symbol = mybitmap;
                    }
                    //get the line style
                    linestyle:
                    XmlNode linecolornode = _styledlayerdescriptor.SelectSingleNode("//sld:LineSymbolizer/sld:Stroke/sld:CssParameter[@name='stroke']", mNamespaceMan);
                    // A stroke in the SLD sets the line colour, with layer-color taking
                    // precedence. Without that node, the line pen is built straight from
                    // layer-color.
                    if (linecolornode != null)
                    {
						if (layerHasCaptureColor)
						{
							targetVectorStyle.Line.Color = (Color) (Options["layer-color"]);
						}
						else
						{
							targetVectorStyle.Line.Color = System.Drawing.ColorTranslator.FromHtml(linecolornode.InnerText);
						}
                    }
                    else
                    {
						targetVectorStyle.Line = new System.Drawing.Pen((Color)(Options["layer-color"]));
                    }

                    XmlNode fillcolornode = _styledlayerdescriptor.SelectSingleNode("//sld:PolygonSymbolizer/sld:Stroke/sld:CssParameter[@name='stroke']", mNamespaceMan);
                    // The polygon fill is taken from the PolygonSymbolizer's stroke parameter,
                    // with fill-color taking precedence. With no such node, only fill-color sets a
                    // fill; otherwise the default fill stays.
                    if (fillcolornode != null)
                    {
                        if (Options.ContainsKey("fill-color"))
                        {
							targetVectorStyle.Fill = new System.Drawing.SolidBrush(((Color)(Options["fill-color"])));
                        }
                        else
                        {
							targetVectorStyle.Fill = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromHtml(fillcolornode.InnerText));
                        }
                    }
                    else
                    {
						if (layerHasFillColor)
						{
							targetVectorStyle.Fill = new System.Drawing.SolidBrush((Color)(Options["fill-color"]));
						}
						
                    }



                    // The outline is the layer-color pen or else black, and is always enabled.
                    if (layerHasCaptureColor)
                    {
                        targetVectorStyle.Outline = new System.Drawing.Pen(((Color)(Options["layer-color"])));
                    }
                    else
                    {
                        targetVectorStyle.Outline = System.Drawing.Pens.Black;
                    }
                    targetVectorStyle.EnableOutline = true;
                    vlayer.Style = targetVectorStyle;
                }
            }
            catch (Exception)
            {
                // Any exception above, such as bad size or colour text, discards the partial style
                // and gives the layer a default VectorStyle.
                vlayer.Style = new VectorStyle();
            }
        }
    }
}
