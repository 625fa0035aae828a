/*
 * ITheme whose style for each feature row comes from a supplied delegate, which also receives the
 * default style. A null result from the delegate falls back to that same default style.
 */
using SharpMap.Data;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace Core.Maps.SMap.Themes
{
    internal class CustomTheme : ITheme
    {
        public delegate IStyle GetStyleMethod(FeatureDataRow dr, VectorStyle defaultStyle);

        private readonly GetStyleMethod _getStyleMethod;
        private VectorStyle _defaultStyle;

        public CustomTheme(GetStyleMethod getStyleMethod, VectorStyle defaultStyle)
        {
            _getStyleMethod = getStyleMethod;
            _defaultStyle = defaultStyle;
        }

        public IStyle GetStyle(FeatureDataRow row)
        {
            var newStyle = _getStyleMethod(row, _defaultStyle);
            if (newStyle == null)
            {
                newStyle = _defaultStyle;
            }
            return newStyle;
        }
    }
}
