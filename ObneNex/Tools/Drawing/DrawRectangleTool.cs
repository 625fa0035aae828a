/*
 * Draws a rectangle in three clicks on the map or the sphere view. The click count is read back
 * from the number of coordinates in CurrentEditFeature.Geometry. The first click starts a
 * two-point line, and the second turns that line into a closed five-point polygon and caches both
 * base corners in a local projection. The next click finalizes. Between clicks,
 * AdjustRectangleFeature moves the free corners with the cursor. Every new vertex takes CurrentAlt
 * minus CameraHeight from PositionProvider as its altitude, not the clicked altitude.
 */
using Core.Layers.GeometryEditing;
using Core.Layers.Interfaces;
using Core.Utils;
using GeoAPI.Geometries;
using Telviren.SDK;
using Telviren.SDK.Data;
using Telviren.SDK.Data.Types;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Geometries;
using System;
using System.Linq;
using ObneNex.Interfaces;
using ObneNex.Tools.Drawing;

namespace ObneNex.Tools.Drawing
{
    internal class DrawRectangleTool : AbstractDrawTool
    {
        /// <summary>
        /// RECTANGLE's value 2 equals the coordinate count of the base line, so the cast in
        /// ExtendRectangleFeature selects it directly; other counts, such as 5, fall to the default
        /// branch.
        /// </summary>
        private enum RectangleState
        {
            LINE = 1,
            RECTANGLE = 2,
            HEIGHT = 3
        }

        private RectangleState _rectangleState;
        /// <summary>
        /// Projection built from the base line at the second click. It converts between lon/lat and
        /// the local frame used for the corner offsets, and it must exist before
        /// AdjustRectangleFeature runs in RECTANGLE state.
        /// </summary>
        private FeatureProjectionModel _rectangleModel;
        /// <summary>
        /// Projected positions of the two base corners and their normalized vectors, cached at the
        /// second click so mouse moves do not recompute them.
        /// </summary>
        private GeneralMatrix _rectangleRefPointEnu1;
        private GeneralMatrix _rectangleRefVectNorm1;
        private GeneralMatrix _rectangleRefPointEnu2;
        private GeneralMatrix _rectangleRefVectNorm2;
        private double _rectangleLengthA;
        /// <summary>
        /// Quarter-turn rotation matrices built once; _rectangleRNeg turns the corner vectors when
        /// the free corners are placed.
        /// </summary>
        private GeneralMatrix _rectangleRPos = GeneralMatrix.Rotation(0, 0, Math.PI / 2);
        private GeneralMatrix _rectangleRNeg = GeneralMatrix.Rotation(0, 0, -Math.PI / 2);

        public DrawRectangleTool(IToolContext context)
            : base("Draw rectangle", context) {
        }

        #region Private methods
        private void ExtendRectangleFeature(GisPoint p)
        {
            // The state comes from the geometry itself: null gives LINE, a two-point line casts to
            // RECTANGLE, and the five-point polygon casts to 5, which no case names, so it
            // finalizes.
            _rectangleState = (CurrentEditFeature.Geometry == null) ? RectangleState.LINE : (RectangleState)CurrentEditFeature.Geometry.Coordinates.Count();
            // New vertices sit at CurrentAlt minus CameraHeight, whatever the clicked point's
            // altitude.
            double yaw = PositionProvider.CurrentPosition.CurrentAlt;
            double height = PositionProvider.CurrentPosition.CameraHeight;

            switch (_rectangleState)
            {
                case RectangleState.LINE:
                {
                    // Both points start at the click; mouse moves then drag the second one.
                    var cord = new Coordinate[2];
                    cord[0] = new CoordinateZ(p.Lon, p.Lat, yaw - height);
                    cord[1] = new CoordinateZ(p.Lon, p.Lat, yaw - height);

                    CurrentEditFeature.Geometry = new LineString(cord);
                    break;
                }
                case RectangleState.RECTANGLE:
                {
                    // The projection is built from the two-point line before the geometry is
                    // replaced, so it is based on the base line.
                    _rectangleModel = new FeatureProjectionModel((Geometry)CurrentEditFeature.Geometry, FeatureProjectionModel.Layout.LONLAT);

                    // Coordinates 2 and 3 both start at the click, and the fifth repeats the first
                    // to close the ring; AdjustRectangleFeature then moves coordinates 2 and 3.
                    var cord = new Coordinate[5];
                    cord[0] = CurrentEditFeature.Geometry.Coordinates[0];
                    cord[1] = CurrentEditFeature.Geometry.Coordinates[1];
                    cord[2] = new CoordinateZ(p.Lon, p.Lat, yaw - height);
                    cord[3] = new CoordinateZ(p.Lon, p.Lat, yaw - height);
                    cord[4] = new CoordinateZ(cord[0].X, cord[0].Y, cord[0].Z);

                    var _linearRing = new LinearRing(cord);
                    CurrentEditFeature.Geometry = new Polygon(_linearRing);


                    // Caches each base corner's projected position and its unit vector, taken from
                    // the new polygon's first two coordinates.
                    _rectangleRefPointEnu1 = FeatureProjectionModel.Matrix(_rectangleModel.Project(CurrentEditFeature.Geometry.Coordinates.Skip(0).Take(1)));
                    _rectangleRefVectNorm1 = Transformations.Normalize(_rectangleRefPointEnu1);
                    _rectangleRefPointEnu2 = FeatureProjectionModel.Matrix(_rectangleModel.Project(CurrentEditFeature.Geometry.Coordinates.Skip(1).Take(1)));
                    _rectangleRefVectNorm2 = Transformations.Normalize(_rectangleRefPointEnu2);

                    break;
                }
                case RectangleState.HEIGHT:
                default:
                    // A third click, or any coordinate count that maps to no handled state,
                    // commits the geometry.
                    FinalizeGeometry();
                    break;
            }

            SelectedEditLayer.Invalidate();
        }

        private void AdjustRectangleFeature(GisPoint p)
        {
            if ((CurrentEditFeature == null) || (CurrentEditFeature.Geometry == null))
            {
                return;
            }

            double yaw = PositionProvider.CurrentPosition.CurrentAlt;
            double height = PositionProvider.CurrentPosition.CameraHeight;

            int adjustPosition = 0;
            ICoordinate[] coords = CurrentEditFeature.Geometry.Coordinates;

            switch (_rectangleState)
            {
                case RectangleState.LINE:
                {
                    // While only the base line exists, coordinate 1 follows the cursor.
                    UpdateCoordinate(p.Lat, p.Lon, yaw - height, 1);
                    break;
                }
                case RectangleState.RECTANGLE:
                {
                    // With five coordinates this is 2, so coordinates 2 and 3, the two free
                    // corners, are moved.
                    adjustPosition = coords.Length-3;

                    var tmpCoord = (CurrentEditFeature.Geometry.Coordinates[1]);
                    // The distance from the second base corner to the cursor sets how far the free
                    // corners sit from the base corners.
                    double distance = Calculations.GetDistance(tmpCoord.Y, tmpCoord.X, p.Lat, p.Lon);
                    System.Console.WriteLine("distance {0}", distance);

                    // Each free corner is its base corner shifted by distance times the rotated
                    // unit vector. The shift is added for corner 1 and subtracted for corner 2,
                    // and the result is reprojected to lon/lat; e.g. a distance of 10 gives a
                    // shift of 10 along the rotated vector.
                    GeneralMatrix cr1 = _rectangleRefPointEnu1 + (_rectangleRefVectNorm1*_rectangleRNeg).Multiply(distance);
                    GeneralMatrix crrr = _rectangleModel.ReProject(cr1);

                    GeneralMatrix cr2 = _rectangleRefPointEnu2 - (_rectangleRefVectNorm2 * _rectangleRNeg).Multiply(distance);
                    GeneralMatrix crrr2 = _rectangleModel.ReProject(cr2);

                    // The reprojected matrix holds longitude in column 0 and latitude in column 1.
                    // The corner derived from base corner 2 goes to position 2 and the one from
                    // corner 1 to position 3, keeping the ring order 0, 1, 2, 3, 0.
                    UpdateCoordinate(crrr2.GetElement(0, 1), crrr2.GetElement(0, 0), yaw - height, adjustPosition);
                    UpdateCoordinate(crrr.GetElement(0, 1), crrr.GetElement(0, 0), yaw - height, adjustPosition+1);
                    break;
                }
            }

            SelectedEditLayer.Invalidate();
        }

        #endregion

        #region Map

        public override void OnMapMouseMove(IPoint point, System.Windows.Forms.MouseEventArgs e) {
            // Forwards to the base class's mouse-move handler.
            base.OnMapMouseMove(point, e);
            // Mouse moves do nothing until the first click has created a geometry.
            if ((point == null) || (CurrentEditFeature == null) || (CurrentEditFeature.Geometry == null))
            {
                return;
            }

            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
            AdjustRectangleFeature(p);
        }

        public override void OnMapMouseDown(IPoint point, System.Windows.Forms.MouseEventArgs e) {
            base.OnMapMouseDown(point, e);
            if (CurrentEditFeature == null) {
                return;
            }
            // Position
            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
            if (p == null) {
                return;
            }
            // Every map click advances the rectangle, whichever mouse button was pressed.
            ExtendRectangleFeature(p);
        }
        #endregion

        #region Sphere
        protected override void OnSphereMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            if ((CurrentEditFeature == null) || (CurrentEditFeature.Geometry == null))
            {
                return;
            }

            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
            {
                return;
            }

            AdjustRectangleFeature(p);
        }

        protected override void OnSphereMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // As on the map, any button advances the rectangle; a null lat/lon means the click
            // missed the sphere.
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
            {
                return;
            }

            ExtendRectangleFeature(p);
        }
        #endregion

        #region AbstractDrawTool implementation
        #endregion
    }
}
