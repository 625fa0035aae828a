/*
 * Builds SharpMap vector styles for each feature from colour values stored in its attribute row.
 * VectorStyle reads the colouring mode from the options, takes a colour either from one COLOR text
 * attribute or from separate COLOR_R/G/B/A columns, and applies it to fill, line or both on a copy
 * of the default style. Parse failures are written to the console and replaced by fallback colours
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Core.Layers.Styling;
using SharpMap.Data;
using SharpMap.Styles;

namespace Core.Maps.SMap
{
    public static class StyleFromAttributes
    {
        /// <summary>
        /// Any failure, such as a missing column, a non-string value or an unparsable text, is
        /// logged and yields Red with false.
        /// </summary>
        public static bool TryGetAttributeColor(FeatureDataRow row, out Color c)
        {
            try
            {
                c = ColorFromColorToString((string)row["COLOR"]);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            c = Color.Red;
            return false;
        }

        /// <summary>
        /// ColorFromAttributes catches its own errors and returns Goldenrod, so missing or bad
        /// channel columns give Goldenrod with true, not Red with false.
        /// </summary>
        public static bool TryGetAttributesColor(FeatureDataRow row, out Color c)
        {
            try
            {
                c = ColorFromAttributes(row);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            c = Color.Red;
            return false;
        }

        public static Color ColorFromAttributes(FeatureDataRow table)
        {
            try
            {
                // Check if the color attributes exists, give the error message otherwise
                var attributes = new List<string>() { "COLOR_R", "COLOR_G", "COLOR_B" };
                var columns = new List<string>();
                // Column names are collected first so that absent channels fall through to
                // Goldenrod instead of throwing on lookup.
                for (int index = 0; index != table.Table.Columns.Count; index++)
                {
                    columns.Add(table.Table.Columns[index].ColumnName);
                }

                if (attributes.All(x => columns.Contains(x)))
                {
                    var r = UnboxValue(table["COLOR_R"]);
                    var g = UnboxValue(table["COLOR_G"]);
                    var b = UnboxValue(table["COLOR_B"]);

                    // Add alpha if exists
                    var a = 255;
                    if (columns.Contains("COLOR_A"))
                    {
                        a = UnboxValue(table["COLOR_A"]);
                    }
                    // Color.FromArgb throws for any value outside 0 to 255, which the catch below
                    // turns into Goldenrod. For example, COLOR_R = 300 gives Goldenrod.
                    return Color.FromArgb(a, r, g, b);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            return Color.Goldenrod;
        }

        /// <summary>
        /// Accepts int, byte, double (truncated towards zero, so 2.9 becomes 2) or an integer
        /// string. Any other type, null, or an unparsable string gives 0.
        /// </summary>
        public static int UnboxValue(object obj)
        {
            if (obj is int)
            {
                return (int)obj;
            }
            if (obj is byte)
            {
                return (byte)obj;
            }
            if (obj is double)
            {
                return (int)(double)obj;
            }
            if (obj is string)
            {
                var result = 0;
                if (int.TryParse((string)obj, out result))
                {
                    return result;
                }
            }

            return 0;
        }

        /// <summary>
        /// Works on a clone, so the shared default style is never changed. A missing
        /// "color-features-by" option or a value of the wrong type is caught below, and the
        /// unchanged clone is returned.
        /// </summary>
        public static VectorStyle VectorStyle(FeatureDataRow row, VectorStyle defaultStyle, Dictionary<string, object> options)
        {
            // Try parse the color based one the attribute value
            var style = defaultStyle.Clone();

            try
            {
                var mode = (FeatureStyleAttributes.ColorFeaturesBy)options["color-features-by"];

                if (mode == FeatureStyleAttributes.ColorFeaturesBy.LAYER_MANAGER)
                {
                    return style;
                }

                // The Try methods always assign c, so Gold remains only for a mode not listed in
                // the switch.
                var c = Color.Gold;
                switch (mode)
                {
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_FILL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_LINE:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL:
                        TryGetAttributesColor(row, out c);
                        break;
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_FILL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_LINE:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_ALL:
                        TryGetAttributeColor(row, out c);
                        break;
                }

                switch (mode)
                {
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_ALL:
                        style.Fill = new SolidBrush(c);
                        style.Line.Color = c;
                        style.Outline.Color = c;
                        break;
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_LINE:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_LINE:
                        style.Line.Color = c;
                        style.Outline.Color = c;
                        break;
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ARGB_FIELDS_FILL:
                    case FeatureStyleAttributes.ColorFeaturesBy.COLOR_ATTRIBUTE_FILL:
                        style.Fill = new SolidBrush(c);
                        break;
                }

                // Change the default symbol to the same color as outline
                var bmp = new Bitmap(6,6, PixelFormat.Format32bppArgb); // needs at least + 2 due to pen width
                DrawIcon(6, bmp, style.Fill, style.Line.Color);
                style.Symbol = bmp;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return style;
        }

		/// <summary>
		/// The ellipse bounds are size - 1, so the 1-pixel outline stays inside the bitmap. Size 6
		/// gives a 5×5 rectangle at 0,0. The Graphics object and the pen are not disposed here.
		/// </summary>
		public static void DrawIcon(int size, Bitmap bmp, Brush inner, Color outer)
        {
            Graphics g = Graphics.FromImage(bmp);
            
            // Draw the inner
            Rectangle r = new Rectangle(0, 0, size - 1, size - 1);
            g.FillEllipse(inner, r);
            g.DrawEllipse(new Pen(outer), r);            
        }

		/// <summary>
		/// Parses text in the Color.ToString form "Color [A=255, R=10, G=20, B=30]". Splitting on
		/// ',' and ']' gives the parts "Color [A=255", " R=10", " G=20", " B=30" and an empty one,
		/// and each value is taken after its '='. A named colour such as "Color [Red]" has no '=',
		/// so the whole part is parsed and Convert throws.
		/// </summary>
		public static Color ColorFromColorToString(string s)
		{
			var attributes = s.Split(new char[]{',', ']'});

			var a = Convert.ToInt32(attributes[0].Substring(attributes[0].IndexOf('=') + 1));
			var r = Convert.ToInt32(attributes[1].Substring(attributes[1].IndexOf('=') + 1));
			var g = Convert.ToInt32(attributes[2].Substring(attributes[2].IndexOf('=') + 1));
			var b = Convert.ToInt32(attributes[3].Substring(attributes[3].IndexOf('=') + 1));

			return Color.FromArgb(a, r, g, b);
		}
    }
}
