/*
 * Labels line and multi-line features with their length from GetLength, converted by the default
 * unit display. Every other geometry type gets null.
 */
using System.Globalization;
using Core.Layers.Interfaces;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Interfaces;
using Core.Utils.Units;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Layers.FeatureLabeling
{
    public class LengthFeatureLabeler: IFeatureLabeler
    {
        private IUnitDisplay _display;
        private string _si;
        public LengthFeatureLabeler()
        {
            _display = UnitDisplayProvider.Default();
            // The N format uses the current culture's group separators and two decimals by
            // default, so 1234.5 shows as 1,234.50 under en-US. The unit symbol follows with no
            // space.
            _si = "{0:N}" + _display.SISymbol;
        }
        public string Name
        {
            get { return "Length"; }
        }

        public string GetLabelForFeature(Feature feature)
        {
            IGeometry geometry;
            switch(feature.Geometry.OgcGeometryType)
            {
                case OgcGeometryType.MultiLineString:
                case OgcGeometryType.LineString:
                    geometry = feature.Geometry;
                    return string.Format(CultureInfo.CurrentCulture, _si, _display.Transform(geometry.GetLength()));
            }
            return null;
        }
    }
}
