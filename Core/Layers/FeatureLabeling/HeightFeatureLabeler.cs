/*
 * Labels a polygon feature with its vertical extent, the difference between its highest and lowest
 * Z values. The default unit display converts it and it is shown to two decimals. Non-polygons,
 * coordinates without Z and flat polygons get no label.
 */
using System.Linq;
using Core.Layers.Interfaces;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Interfaces;
using Core.Utils.Units;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Layers.FeatureLabeling
{
    public class HeightFeatureLabeler: IFeatureLabeler
    {
        private IUnitDisplay _display;
        private string _si;

        public HeightFeatureLabeler()
        {
            _display = UnitDisplayProvider.Default();
            // This string is appended after the unit symbol in the format string.
            var upStr = "\xD83C\xDCA0";
            _si = "{0:0.00} " + _display.SISymbol + upStr;
        }
        public string Name
        {
            get { return "Height"; }
        }

        public string GetLabelForFeature(Feature feature)
        {
            var multiPolygon = feature.Geometry as IPolygon;
            if (multiPolygon != null)
            {
                var orderedValues = multiPolygon.Coordinates.Select(x => x.Z).Where(z => !double.IsNaN(z)).OrderBy(x => x).ToList();
                // For Z values 3, 10 and 7 the sorted list is 3, 7, 10, which gives 10 − 3 = 7. An
                // empty list gives 0, which the next check turns into null.
                var height = orderedValues.Any() ? orderedValues[orderedValues.Count - 1] - orderedValues[0] : 0;
                if (height == 0)
                    return null;
                return string.Format(_si, _display.Transform(height));
            }
            return null;
        }
    }
}
