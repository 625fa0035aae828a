/*
 * Draws a provider layer's features on a SharpMap vector layer using a default style built from
 * the layer's SLD document and the renderer's options, plus a per-row custom theme. The theme,
 * GetStyleForRow, puts attribute colouring, point icons and selection highlighting on top of that
 * default. Selection arrives through the selection manager's event, which recomputes the hash
 * codes of this layer's selected rows. Styles for unselected rows are cached by hash code until an
 * option in OPTIONS_THAT_ALTER_STYLE changes, which empties the cache and requests a rebuild;
 * selected rows skip the cache, so their highlight is built fresh each time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Core.Layers.Interfaces;
using Core.Maps.SMap.Themes;
using Core.Utils.TypesSharpMap;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Layers;
using SharpMap.Styles;
using SharpMap.UI;

namespace Core.Maps.SMap.LayerRenderers
{
    internal class ProviderLayerRenderer : AbstractVectorLayerRenderer, ICanProvideSharpLayer
    {

        #region Member variables

        /// <summary>
        /// SLD XML taken from the layer in the constructor; when it is null, SetStyle assigns no
        /// style or theme.
        /// </summary>
        private XmlDocument _styledlayerdescriptor;
        private Bitmap _layerIcon;
        private readonly IFeatureSelectionManager _selectionManager;
        /// <summary>
        /// 3-pixel red pen used as the line and outline of selected features and for the frame on
        /// the selected icon; disposed in Dispose.
        /// </summary>
        private Pen _selectedFeaturePen = new Pen(Color.Red, 3);
        private Brush _selectedFeatureBrush = Brushes.Red;
        /// <summary>
        /// Copy of _layerIcon with a red frame, used as the point symbol of selected rows; on each
        /// SetStyle with a layer icon it is replaced and the old copy is disposed.
        /// </summary>
        private Bitmap _selectedLayerIcon;
        /// <summary>
        /// Hash codes of this layer's selected rows; the whole list is replaced on each selection
        /// change.
        /// </summary>
        private List<String> _selectedRowsHashCodes = new List<string>();
        /// <summary>
        /// Cache of styles for unselected rows, keyed by the row's hash code column and emptied by
        /// ClearStyles.
        /// </summary>
        private Dictionary<String, VectorStyle> _featureStyle = new Dictionary<string, VectorStyle>();

        /// <summary>
        /// SetOption and ClearOption rebuild the layer and empty the style cache only for these
        /// option names.
        /// </summary>
        private readonly List<string> OPTIONS_THAT_ALTER_STYLE = new List<string>()
        {
            "layer-color",
            "line-color",
            "transparency-percentage",
            "fill-color",
            "color-features-by",
            "layer-icon",
            "layer-icon-scale"
        };
        
        #endregion

        public ProviderLayerRenderer(IProviderLayer layer, IFeatureSelectionManager selectionManager)
            : base(layer, layer.Name)
        {
            _styledlayerdescriptor = layer.StyledLayerDescriptor;
            _selectionManager = selectionManager;
            selectionManager.SelectedFeaturesChanged += OnSelectedFeaturesChanged;
            if (layer is ITrashProviderLayer)
            {
                Visible = false;
            }
        }

        public override void SetOption(string option, object value)
        {
            // The base call comes first, so Options already holds the new value when the rebuild
            // is requested.
            base.SetOption(option, value);
            if (OPTIONS_THAT_ALTER_STYLE.Contains(option))
            {
                RequestRebuildLayer();
                ClearStyles();
            }
        }

        public override void ClearOption(string option)
        {
            base.ClearOption(option);
            if (OPTIONS_THAT_ALTER_STYLE.Contains(option))
            {
                RequestRebuildLayer();
                ClearStyles();
            }
        }

        public void ClearStyles()
        {
            _featureStyle.Clear();
        }

        private void OnSelectedFeaturesChanged(object sender, SelectedFeaturesChangedEventArgs e)
        {
            DetermineSelectedFeatureHashCodes();
        }

        /// <summary>
        /// Takes a snapshot of the selection with ToList and keeps the features whose
        /// ContainingLayer is this renderer's Layer, compared by reference. Each is mapped to its
        /// row, features without a row are skipped, and the rows' HASHCODE_REFERENCE values are
        /// stored.
        /// </summary>
        private void DetermineSelectedFeatureHashCodes()
        {
            var rows = new List<FeatureDataRow>();
            foreach (var selectedFeature in _selectionManager.SelectedFeatures.ToList())
            {
                if (selectedFeature.ContainingLayer == Layer)
                {
                    var row = GetFeatureRow(selectedFeature.Feature);
                    if (row != null)
                    {
                        rows.Add(row);
                    }
                }
            }
            _selectedRowsHashCodes = rows.Select(x => (String)x[HASHCODE_REFERENCE]).ToList();
        }

        /// <summary>
        /// Theme callback run for each row. An unselected row returns its cached style when one
        /// exists. Otherwise the style starts as null and may come from attribute colouring
        /// ("color-features-by"), then from a point icon ("layer-icon"); null at the end means the
        /// default style.
        /// </summary>
        private VectorStyle GetStyleForRow(FeatureDataRow row, VectorStyle defaultStyle)
        {
            VectorStyle style = null;
            var hashCode = (string) row[HASHCODE_REFERENCE];
            var selected = _selectedRowsHashCodes.Contains(hashCode);

            // if not selected and already calculated, buildup out of various stuff and save into local cache suspiciously called "featurestyle"
            if (!selected && _featureStyle.TryGetValue(hashCode, out style))
            {
                return style;
            }

            if (Options.ContainsKey("color-features-by"))
            {
                style = StyleFromAttributes.VectorStyle(row, defaultStyle, Options);
            }

            if (Options.ContainsKey("layer-icon"))
            {
                // The icon style replaces any attribute style, so for points the icon wins, while
                // other geometry types keep the attribute style.
                OgcGeometryType type = row.Geometry.OgcGeometryType;

                if (type == OgcGeometryType.Point)
                {
                    style = new VectorStyle();
                    style.Symbol = selected ? _selectedLayerIcon : _layerIcon;
                    // Shifts the offset's Y by minus half the icon height, using integer division,
                    // so a 33-pixel icon moves by 16.
                    if (style.Symbol != null)
                        style.SymbolOffset = new PointF(style.SymbolOffset.X, style.SymbolOffset.Y - style.Symbol.Height/2);
                }
            }

            if (selected)
            {
                // A selected row with no special style gets a clone, so the highlight does not
                // change the shared default style.
                if (style == null)
                {
                    style = defaultStyle.Clone();
                }
                style.Outline = style.Line = _selectedFeaturePen;
                // Keeps the symbol only when it is the framed selected icon; any other symbol is
                // cleared.
                if (style.Symbol != _selectedLayerIcon)
                    style.Symbol = null;
            }
            else
            {
                // Only unselected styles are cached, so a highlight never enters the cache. The
                // TryGetValue check above ensures the key is absent here, so Add never meets a
                // duplicate.
                _featureStyle.Add(hashCode, style ?? defaultStyle);
            }

            return style ?? defaultStyle;
        }

        /// <summary>
        /// Resolves a relative file name against the Icons folder beside the entry assembly; a
        /// missing file yields Resources.unknown instead of an exception.
        /// </summary>
        private static Bitmap CreateBitmap(string fileName)
        {
            if (!(Path.IsPathRooted(fileName)))
            {
                fileName = Path.Combine(_resourceLocation, fileName);
            }
            if (File.Exists(fileName))
            {
                return (Bitmap)Image.FromFile(fileName);
            }
            return Resources.unknown;
        }

        private static String InitResourceLocation()
        {
            return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Icons");
        }
        private static string _resourceLocation = InitResourceLocation();


        public override SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control)
        {
            var ret = base.GetSharpMapLayer(control);
            // Refreshes the selected hash codes each time the SharpMap layer is built, after the
            // base call, so the new theme starts from the current selection.
            DetermineSelectedFeatureHashCodes();
            return ret;
        }

        public override void SetStyle(VectorLayer vlayer)
        {
            vlayer.Enabled = Visible;
            vlayer.SmoothingMode = SmoothingMode.AntiAlias;
            // Alpha starts fully opaque at 255 and is multiplied by "transparency-percentage",
            // which must be a boxed double: 0.5 gives 127.5, which is cast to 127. It affects only
            // the point symbol fill and the fill-color fallback.
            double alpha = byte.MaxValue;
            bool layerColor = Options.ContainsKey("layer-color");
            bool fillColored = Options.ContainsKey("fill-color");
            if (Options.ContainsKey("layer-icon"))
            {
                // The option must be a file name string; the icon and its framed selected copy are
                // rebuilt on every SetStyle.
                _layerIcon = CreateBitmap(Options["layer-icon"] as string);
                if (_selectedLayerIcon != null) _selectedLayerIcon.Dispose();
                _selectedLayerIcon = CreateSelectedSymbol(_layerIcon);
            }
            // An exception here, such as from a colour text FromHtml cannot read, a non-integer
            // size or an option of the wrong type, ends in the catch. That leaves the layer with a
            // plain VectorStyle and an unchanged theme.
            try
            {
                VectorStyle defaultSharpStyle = new VectorStyle();
                defaultSharpStyle.Enabled = Visible;
                if (_styledlayerdescriptor != null)
                {
                    // The XPath queries below use prefixes, which resolve only through this
                    // manager; the URIs are the standard SLD, OGC filter, XLink and XML Schema
                    // instance namespaces.
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(_styledlayerdescriptor.NameTable);
                    nsmgr.AddNamespace("sld", "http://www.opengis.net/sld");
                    nsmgr.AddNamespace("ogc", "http://www.opengis.net/ogc");
                    nsmgr.AddNamespace("xlink", "http://www.w3.org/1999/xlink");
                    nsmgr.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

                    // handle symbolizer
                    var symbolizerNode = _styledlayerdescriptor.SelectSingleNode("//sld:PointSymbolizer/sld:Graphic", nsmgr);

                    if (symbolizerNode != null)
                    {
                        // fill handling
                        var fillNode1 =
                            symbolizerNode.SelectSingleNode(
                                "sld:Mark/sld:Fill/sld:CssParameter[@name='fill']",
                                nsmgr);
                        // A point symbol that lacks fill, size or shape is skipped; the stroke,
                        // fill, style and theme below are still set.
                        if (fillNode1 == null)
                        {
                            goto strokeHandling;
                        }

                        // colors
                        Color fillColor = fillColored
                                              ? (Color) Options["fill-color"]
                                              : ColorTranslator.FromHtml(fillNode1.InnerText);

                        // The mark's outline uses "layer-color" when it is set and otherwise the
                        // same colour as the fill, which comes from "fill-color" or from SLD text
                        // such as "#FF0000".
                        Color strokeColor = layerColor 
                                              ? (Color) Options["layer-color"]
                                              : fillColor;
                        object alphaPercentageOption = null;
                        if (Options.TryGetValue("transparency-percentage", out alphaPercentageOption))
                        {
                            alpha *= (double) alphaPercentageOption;
                        }
                        SolidBrush fillBrush = new SolidBrush(Color.FromArgb((int) alpha, fillColor));
                        Pen strokePen = new Pen(strokeColor);

                        // size
                        var sizeNode = symbolizerNode.SelectSingleNode("sld:Size", nsmgr);
                        if (sizeNode == null)
                        {
                            goto strokeHandling;
                        }
                        int size = int.Parse(sizeNode.InnerText);

                        // create bitmap
                        Bitmap bmp = new Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        Graphics graphics = Graphics.FromImage(bmp);

                        // get symbol 
                        var typeNode = symbolizerNode.SelectSingleNode("sld:Mark/sld:WellKnownName", nsmgr);
                        if (typeNode == null)
                        {
                            goto strokeHandling;
                        }
                        string symbolType = typeNode.InnerText;
                        // The rectangle is one pixel smaller than the bitmap, so the right and
                        // bottom edges of the 1-pixel outline fall inside it; e.g. size 8 gives a
                        // rectangle from 0 to 7.
                        Rectangle rect = new Rectangle(0, 0, size - 1, size - 1);
                        // Only "square" is matched by name; every other well-known name is drawn
                        // as an ellipse.
                        switch (symbolType)
                        {
                            case "square":
                                graphics.FillRectangle(fillBrush, rect);
                                graphics.DrawRectangle(strokePen, rect);
                                break;
                            default:
                                graphics.FillEllipse(fillBrush, rect);
                                graphics.DrawEllipse(strokePen, rect);
                                break;
                        }
                        defaultSharpStyle.Symbol = bmp;
                    }

                    // stroke handling
                    strokeHandling:
                    var strokeNode = _styledlayerdescriptor.SelectSingleNode(
                        "//sld:LineSymbolizer/sld:Stroke/sld:CssParameter[@name='stroke']",
                        nsmgr);
                    // The line colour comes from "layer-color" when set, otherwise from the SLD
                    // LineSymbolizer stroke, and it recolours the default style's existing pen.
                    if (strokeNode != null)
                    {
                        if (layerColor)
                        {
                            defaultSharpStyle.Line.Color = (Color) Options["layer-color"];
                        }
                        else
                        {
                            defaultSharpStyle.Line.Color = ColorTranslator.FromHtml(strokeNode.InnerText);
                        }
                    }
                    else if (layerColor)
                    {
                        // With no SLD stroke the line pen is taken from "layer-color" when that
                        // option is set.
                        defaultSharpStyle.Line = new Pen((Color) Options["layer-color"]);
                    }

                    // fill handling
                    var fillNode = _styledlayerdescriptor.SelectSingleNode(
                        "//sld:PolygonSymbolizer/sld:Stroke/sld:CssParameter[@name='stroke']",
                        nsmgr);
                    // The polygon fill is read from the PolygonSymbolizer's stroke parameter, and
                    // "fill-color" overrides it; neither of these two paths applies the
                    // transparency alpha.
                    if (fillNode != null)
                    {
                        if (Options.ContainsKey("fill-color"))
                        {
                            defaultSharpStyle.Fill = new SolidBrush((Color)Options["fill-color"]);
                        }
                        else
                        {
                            defaultSharpStyle.Fill = new SolidBrush(ColorTranslator.FromHtml(fillNode.InnerText));
                        }
                    }
                    else if (fillColored)
                    {
                        // Without an SLD polygon entry, "fill-color" is used with the transparency
                        // alpha applied.
                        defaultSharpStyle.Fill = new SolidBrush(Color.FromArgb((int)alpha, (Color) Options["fill-color"]));
                    }

                    // last
                    if (layerColor)
                    {
                        // Outlines use "layer-color" when it is set and black otherwise, and they
                        // are enabled on the default style.
                        defaultSharpStyle.Outline = new Pen((Color) Options["layer-color"]);
                    }
                    else
                    {
                        defaultSharpStyle.Outline = Pens.Black;
                    }
                    defaultSharpStyle.EnableOutline = true;
                    // The default style is both the layer's style and the fallback the theme
                    // passes to GetStyleForRow.
                    vlayer.Style = defaultSharpStyle;

                    // needs to be always executed because of selection handling
                    vlayer.Theme = new CustomTheme(GetStyleForRow, defaultSharpStyle);
                }
            }
            catch (Exception)
            {
                vlayer.Style = new VectorStyle();
            }

        }

        /// <summary>
        /// Draws the red frame on a copy, so the original icon stays unchanged. With a pen width of
        /// 3 the inset is 1.5, so a 32×32 icon gets a 29×29 frame starting at (1.5, 1.5).
        /// </summary>
        private Bitmap CreateSelectedSymbol(Bitmap layerIcon)
        {
            Bitmap selectedBmp = new Bitmap(layerIcon);
            using (Graphics graphics = Graphics.FromImage(selectedBmp))
            {
                float f = _selectedFeaturePen.Width/2f; // division ensures that the rect is drawn such that the pen is drawn in the bitmap and not truncated
                graphics.DrawRectangle(_selectedFeaturePen, f, f, selectedBmp.Width - 2 * f, selectedBmp.Height - 2 * f);
            }
            return selectedBmp;
        }

        public override void Dispose()
        {
            base.Dispose();
            _selectedFeaturePen.Dispose();
            if (_selectedLayerIcon != null)
                _selectedLayerIcon.Dispose();
            if (_layerIcon != null)
            {
                _layerIcon.Dispose();
                _layerIcon = null;
            }
        }

        
    }
}
