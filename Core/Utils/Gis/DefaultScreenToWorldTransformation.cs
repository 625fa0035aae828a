namespace Core.Utils.Gis
{
    public class DefaultScreenToWorldTransformation : ObneNex.Interfaces.IScreenToWorldTransformation
    {
        public ObneNex.Interfaces.WorldCoordinate YawPitchToWorld(Core.Layers.Interfaces.IPosition position, double yaw, double pitch, double height)
        {
            var p0 = new Calculations.GisPoint();
            p0.Lat = position.CurrentLat;
            p0.Lon = position.CurrentLon;
            p0.Alt = position.CurrentAlt;

            // Pitch is in degrees; a negative pitch points below the horizon.
            var theta = System.Math.PI * pitch / 180.0;
            // length of the axis vector between the two points on the axis on the horizontal plane
            // |<--->|
            // --___ |
            //     --\
            //  /     \
            // X  <-o-->
            // |xxxx \ |
            // ---xxx--
            //    xxxx|
            //     | |
            // where o = camera, X = player, x = height above world
            var a = System.Math.Tan(System.Math.PI / 2 + theta) * System.Math.Max(0, position.CameraHeight - height);
            
            // A non-positive distance, such as a view at or above the horizon, has no ground hit
            // and returns null.
            if (a > 0)
            {
                // Yaw is relative to the camera, so the vehicle heading is added to get a world
                // bearing.
                var r = yaw + position.CurrentHeading;
                var p = Calculations.GetLocation(p0, r, a);
                p.Alt = position.CurrentAlt + height - position.CameraHeight; // NAP almost always < 0
                return new ObneNex.Interfaces.WorldCoordinate(Transform(p));
            }
            return null;
        }

        private Coordinate Transform(Calculations.GisPoint result)
        {
            // Longitude maps to X and latitude to Y, the same order used by the RD/WGS84
            // conversion.
            return new global::NetTopologySuite.Geometries.CoordinateZ()
            {
                X = result.Lon,
                Y = result.Lat,
                Z = result.Alt
            };
        }
    }
}
