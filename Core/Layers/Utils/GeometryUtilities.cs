using GeoAPI.Geometries;

namespace Core.Layers.Utils
{
    public static class GeometryUtilities
    {
        public static bool IsMixedLine(IGeometry g)
        {
            var isMixedLine = false;
            // An empty or null coordinate list counts as not mixed.
            if (g.Coordinates == null || g.Coordinates.Length < 1)
                return isMixedLine;

            var prev = g.Coordinates[0];
            for (int i = 1; i < g.Coordinates.Length;i++)
            {
                //if the z is different but the rest is the same, it means
                //the line is mixed (in gis there is such a thing)
                if (g.Coordinates[i].X == prev.X &&
                    g.Coordinates[i].Y == prev.Y)
                {
                    if (g.Coordinates[i].Z != prev.Z)
                    {
                        isMixedLine = true;
                    }

                }
                prev = g.Coordinates[i];
            }
            return isMixedLine;
        }
    }
}
