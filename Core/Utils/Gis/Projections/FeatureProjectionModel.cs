/*
 * Sets up a local frame at the centroid of one geometry and converts coordinate lists to and from
 * that frame through TransformModel. The constructor fixes a geodesic reference row from the
 * centroid and the mean Z, then derives ECEF and ENU forms of it with GeneralMatrixGis. Project
 * and ReProject build a fresh TransformModel from the geodesic reference on each call. Coordinates
 * travel as n×3 matrices with X, Y and Z columns, built by Matrix and read back by Coordinates.
 * For the LONLAT layout, X and Y are swapped before Project and after ReProject.
 */
using System.Collections.Generic;
using System.Linq;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Gis;
using NetTopologySuite.Geometries;

namespace Core.Utils.Gis.Projections
{
    public class FeatureProjectionModel
    {
        private GeneralMatrix _geoRotation;

        private GeneralMatrix _geodesicReference;
        private GeneralMatrix _ecefReference;
        private GeneralMatrix _enuReference;

        public enum Layout
        {
            LATLON,
            LONLAT
        }

        private Layout _layout;

      

        public Coordinate Reference
        {
            get { return new CoordinateZ(_enuReference.GetElement(0, 0), _enuReference.GetElement(0, 1), _enuReference.GetElement(0, 2)); }
        }

        public GeneralMatrix MatrixReference
        {
            get { return _enuReference; }
        }

        public FeatureProjectionModel(Geometry geom, Layout layout)
        {
            // Only coordinates that have a Z count toward the mean. If every Z is NaN, as in a 2D
            // geometry, the filtered sequence is empty and Average throws.
            double z_axis = geom.Coordinates.Where(x => !double.IsNaN(x.Z)).Average(x => x.Z);
            var centroid = geom.Centroid;
            _layout = layout;

            switch (_layout)
            {
                // The reference keeps the order centroid X, Y for LATLON and centroid Y, X for
                // LONLAT, followed by the mean Z.
                case Layout.LATLON: _geodesicReference = new GeneralMatrix(new double[] { centroid.X, centroid.Y, z_axis }, 1);
                    break;
                case Layout.LONLAT: _geodesicReference = new GeneralMatrix(new double[] { centroid.Y, centroid.X, z_axis }, 1);
                    break;
            }
           
            _geoRotation = GeneralMatrixGis.ECEF2ENURotation(_geodesicReference);
            _ecefReference = GeneralMatrixGis.GEO2ECEF(_geodesicReference);
            // The ENU reference is the ECEF reference expressed against itself and then
            // transposed; Reference and MatrixReference read it.
            _enuReference = GeneralMatrixGis.ECEF2ENU(_ecefReference, _ecefReference, _geoRotation).Transpose();
        }

        /// <summary>
        /// Row i holds coordinate i; a 2D coordinate leaves NaN in column 2.
        /// </summary>
        public static GeneralMatrix Matrix(IEnumerable<Coordinate> coordinates)
        {
            var list = coordinates.ToList();
            var result = new GeneralMatrix(list.Count, 3);
            for (int i = 0; i != list.Count; i++)
            {

                result.SetElement(i, 0, list[i].X);
                result.SetElement(i, 1, list[i].Y);
                result.SetElement(i, 2, list[i].Z);
            }
            return result;
        }

        public static List<Coordinate> Coordinates(GeneralMatrix data)
        {
            List<Coordinate> result = new List<Coordinate>();
            for (int i = 0; i != data.RowDimension; i++)
            {
                result.Add(new CoordinateZ(data.GetElement(i, 0), data.GetElement(i, 1), data.GetElement(i, 2)));
            }
            return result;
        }

        public List<Coordinate> ReProject(IEnumerable<Coordinate> coordinates)
        {
            return Coordinates(ReProject(Matrix(coordinates)));
        }

        public List<Coordinate> Project(IEnumerable<Coordinate> coordinates)
        {
            return Coordinates(Project(Matrix(coordinates)));
        }

        public GeneralMatrix Project(GeneralMatrix m)
        {
            TransformModel model = new TransformModel(_geodesicReference);
            // The swap changes m in place, so the caller's matrix comes back with X and Y
            // exchanged.
            if (_layout == Layout.LONLAT) FLIPXY(m);
            var result = model.Project(m);
            
            return result;
        }

        public GeneralMatrix ReProject(GeneralMatrix m)
        {
            TransformModel model = new TransformModel(_geodesicReference);
            var result = model.ReProject(m);
            // Swapping after ReProject undoes the swap made in Project, so a LONLAT round trip
            // keeps its column order.
            if (_layout == Layout.LONLAT) FLIPXY(result);
            return result;
        }

        /// <summary>
        /// For unknown reasons I have to flip X and Y of the result
        /// </summary>
        /// <param name="matrix"></param>
        public void FLIPXY(GeneralMatrix matrix)
        {
            // Exchanges columns 0 and 1 of every row in place; applying it twice restores the
            // matrix.
            for (int i = 0; i < matrix.RowDimension; i++)
            {
                var x = matrix.GetElement(i, 0);
                matrix.SetElement(i, 0, matrix.GetElement(i, 1));
                matrix.SetElement(i, 1, x);
            }
        }

        //for testing only
        public static List<Coordinate> PerformTestReProjection(Coordinate center, IEnumerable<Coordinate> coors, Layout layout)
        {
            switch (layout)
            {
                case Layout.LONLAT:
                    coors = coors.Select(x => new CoordinateZ(x.Y, x.X, x.Z)).ToList();
                    center = new CoordinateZ(center.Y, center.X, center.Z);
                    break;
                default: break;
            }

            var x0 = new List<Coordinate>() { center };
            // The center becomes a one-row matrix and the coordinates an n×3 matrix; the 4×4
            // identity transform is then applied through TransformModel.
            var model = new TransformModel(Matrix(x0), Matrix(coors));
            var transform = model.Transform(GeneralMatrix.Identity(4, 4));
            var result = Coordinates(transform);

            switch (layout)
            {
                // LONLAT results are swapped back, so the output uses the same order as the input.
                case Layout.LONLAT:
                    return result.Select(x => (Coordinate)new CoordinateZ(x.Y, x.X, x.Z)).ToList();
                default: return result;
            }
        }


    }
}
