/*
 * Gives each geometry renderer the shared parts of drawing: label placement, the GL colour choice
 * for outlines and fills, and reading an RGB(A) colour from feature attributes. The mode set
 * through SetColorFeaturesBy decides on each call whether a colour comes from COLOR_R/G/B/A
 * fields, from a Color stored under COLOR, or from the drawing options. Colours read from fields
 * are cached per attributes table, separately for outlines and fills. Drawing options must be set
 * before any colour or text call, since the fallbacks and the text colour read them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using Core.Layers.Styling;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Core.Views.OpenGL.LayerRenderers
{
    public abstract class GeometryTypeRenderer
    {
        protected DrawingOptions _drawingOptions;
        protected FeatureStyleAttributes.ColorFeaturesBy _colorFeaturesBy;
		public List<List<Point>> screenCoordinates;

		private Dictionary<IAttributesTable, Color> _attributeColors = new Dictionary<IAttributesTable, Color>();
		private Dictionary<IAttributesTable, Color> _fillAttributeColors = new Dictionary<IAttributesTable, Color>();

		public abstract void Render(IGeometry geometry, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer, string label, bool selected);

		/// <summary>
		/// Z is NaN for two-dimensional coordinates and NaN &gt; 0 is false, so only a coordinate
		/// with a positive height counts; zero or negative heights do not.
		/// </summary>
		protected bool ContainsHeightData(IGeometry geometry)
		{
			return geometry.Coordinates.Any(c => c.Z > 0);
		}

		protected void RenderText(string text, Coordinate p, Interfaces.IGLFeatureLayerRenderer layerRenderer)
		{
			// Coordinates without a usable X or Y produce no label.
			if (p == null || double.IsNaN(p.X) || double.IsNaN(p.Y))
			{
				return;
			}

			var basePosition = layerRenderer.CalculateGLPoint(p);
			Core.Utils.OpenGL.OpenGLUtils.RenderText(text, basePosition, _drawingOptions.TextColor);
		}

		internal void SetDrawingOptions(DrawingOptions options)
		{
			_drawingOptions = options;
		}

		internal DrawingOptions GetDrawingOptions()
		{
			return _drawingOptions;
		}

	    public void SetColorFeaturesBy(FeatureStyleAttributes.ColorFeaturesBy val)
	    {
	        _colorFeaturesBy = val;
	    }

	    public void SetOutline_GLCOLOR(IAttributesTable table)
	    {
	        try
	        {
                switch (_colorFeaturesBy)
                {
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_LINE:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL:
                        Color col = Color.Red;

						// The first lookup for a table stores its colour, including the LineColor
						// fallback when the fields are missing, so later calls skip reading
						// attributes.
						if (!_attributeColors.TryGetValue(table, out col))
						{
							if (!TryGetColorFromAttributes(table, out col))
							{
								col = _drawingOptions.LineColor;
							}
							_attributeColors.Add(table, col);
						}
                        GL.Color4(col);
                        break;
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_LINE:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_ALL:
                        // A missing COLOR entry, or one that is not a Color, throws and lands in
                        // the catch, which falls back to LineColor.
                        GL.Color4((Color) table["COLOR"]);
                        break;
                    // Fill-only field colouring leaves outlines at the default line colour.
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_FILL:
                    default:
                        GL.Color4(_drawingOptions.LineColor);
                        break;
                }
            }
            catch (Exception)
            {
                var f = _drawingOptions.FillColor;
                GL.Color4(_drawingOptions.LineColor);
            }
        }

        public void SetFill_GLCOLOR(IAttributesTable table)
        {
            try
            {
                switch (_colorFeaturesBy)
                {
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_FILL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL:
						Color col = Color.Red;

						// This cache is separate from the outline one because a table without
						// colour fields must fall back to FillColor here but to LineColor for
						// outlines.
						if (!_fillAttributeColors.TryGetValue(table, out col))
						{
							if (!TryGetColorFromAttributes(table, out col))
							{
								col = _drawingOptions.FillColor;
							}
							_fillAttributeColors.Add(table, col);
						}
						GL.Color4(col);
						break;
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_ALL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_FILL:
                        GL.Color4((Color)table["COLOR"]);
                        break;
                    // Outline-only attribute colouring leaves fills at FillColor.
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_LINE:
                    default:
                        GL.Color4(_drawingOptions.FillColor);
                        break;
                }
            }
            catch (Exception)
            {
                var f = _drawingOptions.FillColor;
                GL.Color4(_drawingOptions.FillColor);
            }
        }

		public bool TryGetColorFromAttributes(IAttributesTable table, out Color cl)
		{
			cl = Color.Red;
			try
			{
				List<string> colorColumnsToCheck = new List<string>() { "COLOR_R", "COLOR_G", "COLOR_B" };

				string[] columns = table.GetNames();

				// All three of R, G and B must be present; A is optional and defaults to 255,
				// fully opaque.
				if (colorColumnsToCheck.All(x => columns.Contains(x)))
				{
					int r = UnboxValue(table["COLOR_R"]);
					int g = UnboxValue(table["COLOR_G"]);
					int b = UnboxValue(table["COLOR_B"]);
					int a = 255;

					if (columns.Contains("COLOR_A"))
					{
						a = UnboxValue(table["COLOR_A"]);
					}
					
					// Color.FromArgb throws for any component outside 0..255, such as a COLOR_R of
					// 300; the catch turns that into false, so the caller uses its default colour.
					cl = Color.FromArgb(a, r, g, b);
                    return true;
				}
			}
			catch (Exception)
			{
			}

            return false;
		}

		/// <summary>
		/// Turns an attribute value into an int: doubles are truncated (12.9 becomes 12), strings
		/// must be whole numbers ("12.5" gives 0), and null or any other type gives 0.
		/// </summary>
		public int UnboxValue(object obj)
		{
			if (obj is int)
			{
				return (int)obj;
			}
			else if (obj is byte)
			{
				return (byte)obj;
			}
			else if(obj is double)
			{
				return (int)(((double)obj));
			}
			else if (obj is string)
			{
				int x = 0;
				if (Int32.TryParse((string)obj, out x))
				{
					return x;
				}
			}

			return 0;
		}
    }
}
