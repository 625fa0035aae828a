using Telviren.SDK.Data.Types;

namespace Telviren.SDK.Math.Gis
{
    /// <summary>
    /// A local east, north, up frame in meters around a geodetic reference point (the first row
    /// of the reference: latitude, longitude in degrees, height in meters). Points are rows.
    /// </summary>
    public class TransformModel
    {
        private readonly GeneralMatrix _referenceEcef;
        private readonly GeneralMatrix _rotation;
        private readonly GeneralMatrix _data;

        public TransformModel(GeneralMatrix reference)
        {
            _referenceEcef = GeneralMatrixGis.GEO2ECEF(reference);
            _rotation = GeneralMatrixGis.ECEF2ENURotation(reference);
        }

        /// <summary>
        /// A frame around reference that holds the geodetic points data for Transform.
        /// </summary>
        public TransformModel(GeneralMatrix reference, GeneralMatrix data)
            : this(reference)
        {
            _data = data;
        }

        /// <summary>
        /// Geodetic rows to east, north, up rows.
        /// </summary>
        public GeneralMatrix Project(GeneralMatrix geo)
        {
            return GeneralMatrixGis.ECEF2ENU(GeneralMatrixGis.GEO2ECEF(geo), _referenceEcef, _rotation).Transpose();
        }

        /// <summary>
        /// East, north, up rows back to geodetic rows.
        /// </summary>
        public GeneralMatrix ReProject(GeneralMatrix enu)
        {
            GeneralMatrix ecef = enu * _rotation;
            ecef.Translate(_referenceEcef);
            return GeneralMatrixGis.ECEF2GEO(ecef);
        }

        /// <summary>
        /// Moves the held points by a 4 x 4 homogeneous transform in the local frame (rows times
        /// the matrix) and returns them as geodetic rows.
        /// </summary>
        public GeneralMatrix Transform(GeneralMatrix transform)
        {
            GeneralMatrix local = Project(_data);
            var homogeneous = new GeneralMatrix(local.RowDimension, 4);
            for (int i = 0; i < local.RowDimension; i++)
            {
                homogeneous.A[i] = new[] { local.A[i][0], local.A[i][1], local.A[i][2], 1.0 };
            }
            GeneralMatrix moved = homogeneous * transform;
            var result = new GeneralMatrix(moved.RowDimension, 3);
            for (int i = 0; i < moved.RowDimension; i++)
            {
                result.A[i] = new[] { moved.A[i][0] / moved.A[i][3], moved.A[i][1] / moved.A[i][3], moved.A[i][2] / moved.A[i][3] };
            }
            return ReProject(result);
        }
    }
}
