/*
 * Labels a polygon feature with its area. Its coordinates become GisPoints, GetArea3D computes the
 * area, and the default unit display converts the result, which is shown to two decimals with a
 * squared unit symbol. Any other geometry type, including multi-polygons, gets null.
 */
using System.Linq;
using Core.Layers.Interfaces;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Interfaces;
using Core.Utils.Units;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Layers.FeatureLabeling
{
    public class AreaFeatureLabeler: IFeatureLabeler
    {
        private IUnitDisplay _display;
        private string _si;
        public AreaFeatureLabeler()
        {
            _display = UnitDisplayProvider.Default();
            _si = _display.SISymbol + "²";
        }

        public string Name
        {
            get { return "Area"; }
        }

        public string GetLabelForFeature(Feature feature)
        {
            var multiPolygon = feature.Geometry as IPolygon;
            if (multiPolygon != null)
            {
                // Y maps to Lat and X to Lon, while Z passes through as Alt.
                var points =
                    multiPolygon.Coordinates.Select(c => new GisPoint()
                    {
                        Lat = c.Y,
                        Lon = c.X,
                        Alt = c.Z
                    }).ToList();
                return string.Format("{0:0.00} " + _si, _display.Transform(points.GetArea3D()));
            }
            return null;
        }
    }
}
