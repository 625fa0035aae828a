/*
 * Labels any feature with the mean Z of its coordinates, converted by the default unit display and
 * shown to two decimals with an upward marker.
 */
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Interfaces;
using Core.Utils.Units;
using NetTopologySuite.Features;

namespace Core.Layers.FeatureLabeling
{
    public class ZAxisFeatureLabeler: IFeatureLabeler
    {
        private IUnitDisplay _display;
        private string _si;

        public ZAxisFeatureLabeler()
        {
            _display = UnitDisplayProvider.Default();
            _si = "{0:0.00} " + _display.SISymbol + "(↑)";
        }
        public string Name
        {
            get { return "Z-Axis"; }
        }

        public string GetLabelForFeature(Feature feature)
        {
            // NaN Z values are skipped, so Z values 2, 4 and NaN average to 3. If no Z values are
            // left, the label is null.
            var zValues = feature.Geometry.Coordinates.Where(x => !double.IsNaN(x.Z)).Select(x => x.Z);
            if (zValues.Count() == 0)
                return null;
            var valueInSystem = _display.Transform(zValues.Average());
            return string.Format(_si, valueInSystem);
        }
    }
}
