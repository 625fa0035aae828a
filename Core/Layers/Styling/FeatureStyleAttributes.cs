/*
 * Defines the style-attribute keys, feature attribute names and human-readable coloring options
 * for layer features, and maps between those options and the ColorFeaturesBy enum.
 * GetAvailableColorAttributes inspects a list of field names and types and returns only the
 * readable options those fields can support. The readable strings double as dictionary keys in
 * ReadableColorFeaturesBy, which turns a UI choice back into an enum value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Core.Layers.Styling
{
    public static class FeatureStyleAttributes
    {
        /// <summary>
        /// The int overloads of GetColorFeatureBy cast directly, so these explicit numbers are what
        /// stored integers map to.
        /// </summary>
        public enum ColorFeaturesBy
        {
            LAYER_MANAGER = 0,
            COLOR_ATTRIBUTE_FILL = 1,
            COLOR_ATTRIBUTE_LINE = 2,
            COLOR_ATTRIBUTE_ALL = 3,
            COLOR_ARGB_FIELDS_FILL = 4,
            COLOR_ARGB_FIELDS_LINE = 5,
            COLOR_ARGB_FIELDS_ALL = 6
        }

        // maps the readable names shown in the UI to the enum values
        public static Dictionary<string, ColorFeaturesBy> ReadableColorFeaturesBy = new Dictionary<string, ColorFeaturesBy>
        {
            {
                HRF_LAYERMANAGER, ColorFeaturesBy.LAYER_MANAGER
            },
            {
                HRF_COLOR_ATTRIBUTE_FILL, ColorFeaturesBy.COLOR_ATTRIBUTE_FILL
            },
            {
                HRF_COLOR_ATTRIBUTE_LINE, ColorFeaturesBy.COLOR_ATTRIBUTE_LINE
            },
            {
                HRF_COLOR_ATTRIBUTE_ALL, ColorFeaturesBy.COLOR_ATTRIBUTE_ALL
            },
            {
                HRF_COLOR_ARGB_ATTRIBUTE_FILL, ColorFeaturesBy.COLOR_ARGB_FIELDS_FILL
            },
            {
                HRF_COLOR_ARGB_ATTRIBUTE_LINE, ColorFeaturesBy.COLOR_ARGB_FIELDS_LINE
            },
            {
                HRF_COLOR_ARGB_ATTRIBUTE_ALL, ColorFeaturesBy.COLOR_ARGB_FIELDS_ALL
            }
        }; 

        // style attributes
        public const string COLOR_FEATURES_BY = "color-features-by";
        /// <summary>
        /// Keys for style settings, kept separate from the feature attribute names below.
        /// </summary>
        public const string LAYER_COLOR = "layer-color";
        public const string TRANSPARENCY_PERC = "transparency-percentage";
        public const string FILL_COLOR = "fill-color";
        public const string LINE_COLOR = "line-color";
        public const string LAYER_ICON = "layer-icon";
        public const string LAYER_ICON_SCALE = "layer-icon-scale";

        // human readable 
        public const string HRF_LAYERMANAGER = "LayerManager";
        /// <summary>
        /// Each readable name must stay distinct, because duplicate keys in the
        /// ReadableColorFeaturesBy initializer would throw when the class is first used.
        /// </summary>
        public const string HRF_COLOR_ATTRIBUTE_FILL = "COLOR Attribute fill";
        public const string HRF_COLOR_ATTRIBUTE_LINE = "COLOR Attribute line";
        public const string HRF_COLOR_ATTRIBUTE_ALL = "COLOR Attribute fill/line";
        public const string HRF_COLOR_ARGB_ATTRIBUTE_FILL = "COLOR_[(A)RGB] Attributes fill";
        public const string HRF_COLOR_ARGB_ATTRIBUTE_LINE = "COLOR_[(A)RGB] Attributes line";
        public const string HRF_COLOR_ARGB_ATTRIBUTE_ALL = "COLOR_[(A)RGB] Attributes fill/line";

        // attributes for fixed color attribues
        public const string ATTRIBUTE_COLOR = "COLOR";

        // attributes for individual rgb attributes
        public const string ATTRIBUTE_COLOR_A = "COLOR_A";
        /// <summary>
        /// Only R, G and B are checked by GetAvailableColorAttributes; COLOR_A is optional.
        /// </summary>
        public const string ATTRIBUTE_COLOR_R = "COLOR_R";
        public const string ATTRIBUTE_COLOR_G = "COLOR_G";
        public const string ATTRIBUTE_COLOR_B = "COLOR_B";

        // shortcuts
        public static int GetColorFeatureBy(ColorFeaturesBy value) { return (int)value; }
        /// <summary>
        /// The cast is unchecked, so 7 yields an enum value that matches no named member.
        /// </summary>
        public static ColorFeaturesBy GetColorFeatureBy(int value) { return (ColorFeaturesBy)value; }
        public static ColorFeaturesBy GetColorFeatureBy(string value) 
        {
            // Enum.Parse matches member names such as "COLOR_ATTRIBUTE_FILL" or numeric strings,
            // not the readable HRF_ text, and throws on unknown or null input.
            return (ColorFeaturesBy)Enum.Parse(typeof(ColorFeaturesBy), value);
        }

        /// <summary>
        /// Pickup readable attributes that work with Layer Manager but can also be reassigned to actual fields
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAvailableColorAttributes(List<KeyValuePair<string, Type>> list)
        {
            // LayerManager is always offered first, even for an empty list.
            var attributes = new List<string> { HRF_LAYERMANAGER };

            // COLOR attribute is of type Color
            if(list.Where(x=>x.Key.Equals(ATTRIBUTE_COLOR) && x.Value == typeof(System.Drawing.Color)).Any())
            {
                attributes.AddRange(new List<string>
                {
                    HRF_COLOR_ATTRIBUTE_FILL,
                    HRF_COLOR_ATTRIBUTE_LINE,
                    HRF_COLOR_ATTRIBUTE_ALL
                });
            }

            // the individual attributes if available
            var rgb = new List<string> { ATTRIBUTE_COLOR_R, ATTRIBUTE_COLOR_G, ATTRIBUTE_COLOR_B };
            // Only the R, G and B names are checked, regardless of their types, so [COLOR_R:int,
            // COLOR_G:int, COLOR_B:int] gives LayerManager plus the three ARGB options.
            if(rgb.All(x=>list.Any(y=>y.Key.Equals(x))))
            {
                attributes.AddRange(new List<string>
                {
                    HRF_COLOR_ARGB_ATTRIBUTE_FILL,
                    HRF_COLOR_ARGB_ATTRIBUTE_LINE,
                    HRF_COLOR_ARGB_ATTRIBUTE_ALL
                });
            }

            // The order is always LayerManager, then the COLOR options, then the ARGB options.
            return attributes;
        }

    }
}
