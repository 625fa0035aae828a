/*
 * Converts each feature's geometry from WGS84 to RD with NAP heights, in place and coordinate by
 * coordinate, through etrs2rdnap. It then stamps the RD SRID so that later passes skip the
 * feature.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Utils.Gis.Projections
{
	public class WGS84toRD : BaseProjection
	{
        int _srid = EPSG_LIST.Entry[EPSG.RD];

        public override IEnumerable<global::NetTopologySuite.Features.Feature> Transform(IEnumerable<global::NetTopologySuite.Features.Feature> features)
        {
            // Features already in RD are skipped, including those restored by ShadowProjection,
            // and so are features without geometry.
            foreach (var f in features.Where(x=> x.Geometry != null && !(x.Geometry.SRID == _srid)))
            {
                f.Geometry = Transform(f.Geometry);
            }
            return features;
        }

        private IGeometry Transform(IGeometry geometry)
        {
            foreach (var coor in geometry.Coordinates)
            {
                double x = 0, y = 0, z = 0;
                // Coordinates hold longitude in X and latitude in Y, and WGS84ToRDNAP passes Y to
                // the converter first.
                WGS84ToRDNAP(coor.X, coor.Y, coor.Z, ref x, ref y, ref z);
                coor.X = x;
                coor.Y = y;
                // A 2D coordinate keeps only X and Y; the computed height is dropped.
                if (coor is global::NetTopologySuite.Geometries.CoordinateZ) coor.Z = z;
            }

            geometry.SRID = _srid;
            // GeometryChanged is needed after editing coordinates in place, so that cached values
            // such as the envelope are recomputed.
            geometry.GeometryChanged();
            return geometry;
        }

        public void WGS84ToRDNAP(double x, double y, double z, ref double xout, ref double yout, ref double zout)
        {
            //convert elipsaid height to NAP ( Geoide HEight ).
            z = double.IsNaN(z) ? 0 : z;
            RDNAP2LatLonAlt.etrs2rdnap(y, x, z, out xout, out yout, out zout);
        }
	}
}
