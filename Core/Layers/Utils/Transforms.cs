/*
 * Converts between map positions and unit direction vectors around a camera frame, using the
 * frame's latitude, longitude and heading. CalculateGLPoint turns a coordinate into yaw and pitch
 * and passes them to CalculatePointFromAngles. ToRad and ToDegrees convert between degrees and
 * radians.
 */
using System;
using Core.Displays.Interfaces;
using Core.Utils.Gis;
using Core.Utils.Types;
using GeoAPI.Geometries;
using OpenTK;

namespace Core.Layers.Utils
{
    public class Transforms
    {
        public static void CalculateAnglesFromPoint(Vector3d glPoint, out double yawRad, out double pitchRad)
        {
            // Asin needs Y between -1 and 1, so glPoint is expected to be a unit vector.
            pitchRad = Math.Asin(glPoint.Y);
            yawRad = Math.Atan2(glPoint.X, glPoint.Z);
        }

        public static Vector3d CalculateGLPoint(Coordinate p, Frame f, double cameraHeight)
        {
                
            var center = new Calculations.GisPoint { Lat = f.Latitude, Lon = f.Longitude };
            var point = new Calculations.GisPoint { Lat = p.Y, Lon = p.X };
            var gisDist = Calculations.GetDistance(center, point);
            var gisAzimuth = Calculations.GetAzimuth(center, point);
            // Pitch is negative for points below the camera, and a NaN Z counts as height 0. With
            // cameraHeight 2 at distance 2, pitch is -π/4.
            var pitchRadPostion = double.IsNaN(p.Z) ? -Math.Atan2(cameraHeight, gisDist) : -Math.Atan2(cameraHeight - p.Z, gisDist);
            // Works in degrees: heading 0 and azimuth 0 give 90°, that is π/2, which points along
            // Z in CalculatePointFromAngles.
            var yawRadPostion = ToRad(90 - f.Heading + gisAzimuth);
            return CalculatePointFromAngles(yawRadPostion, pitchRadPostion);
        }


        public static Vector3d CalculatePointFromAngles(double localGLYawRad, double localGLPitchRad)
        {
            // The result has length 1 for any pair of angles. Yaw π/2 with pitch -π/4 gives about
            // (0, -0.707, 0.707).
            return new Vector3d
                {
                    X = Math.Cos(localGLPitchRad) * Math.Cos(localGLYawRad),
                    Y = Math.Sin(localGLPitchRad),
                    Z = Math.Cos(localGLPitchRad) * Math.Sin(localGLYawRad)
                };           
        }

        public static Calculations.GisPoint GetLatLon(int x, int y, IPlayerControl playerCtrl, double cameraHeight)
        {
            return null;
        }

        public static double GetHeight(int x, int y, IPlayerControl playerCtrl, Coordinate baseLocation, double cameraHeight)
        {
            var heightVal = 0d;

            return heightVal;

        }

        public static double ToDegrees(double angleInRad)
        {
            return angleInRad*180/Math.PI;
        }

        public static double ToRad(double angleInDegrees)
        {
            return angleInDegrees*Math.PI/180;
        }
    }

}
