/*
 * Holds a geographic position with heading, azimuth and field-of-view scale in public fields, and
 * builds a Feature from them on request.
 */
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Utils.Types
{
    public class MapLocation
    {
        public double longtitude;
        public double lattitude;
        public double altitude;
        public double heading;
        public double azimuth;
        public double fovScale;

        public MapLocation(double lon, double lat, double alt, double hea, double azi, double fs)
        {
            this.longtitude = lon;
            this.lattitude = lat;
            this.altitude = alt;
            this.heading = hea;
            this.azimuth = azi;
            this.fovScale = fs;
        }

        /// <summary>
        /// Each read builds a new Feature: a 3D point at longitude, latitude and altitude tagged
        /// SRID 4326, with heading, azimuth and fovScale as attributes. Changing the returned
        /// Feature leaves these fields untouched.
        /// </summary>
        public Feature Feature {

            get {
                AttributesTable ANNO_HEADING_ATTRIBS = new AttributesTable();
                ANNO_HEADING_ATTRIBS.AddAttribute("heading", heading);
                ANNO_HEADING_ATTRIBS.AddAttribute("azimuth", (azimuth));
                ANNO_HEADING_ATTRIBS.AddAttribute("fovScale", fovScale);

                Point nPoint = new Point(longtitude, lattitude, altitude);
                nPoint.SRID = 4326;
                
                return new Feature(nPoint, ANNO_HEADING_ATTRIBS);
                
            }
        }
    }
}
