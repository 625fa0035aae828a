/*
 * Draws an arc-shaped polygon through successive clicks. The first left click places the centre
 * and shows a full circle that follows the mouse as the radius. The second click fixes the radius
 * and lets the mouse set the start angle, and the third lets it set the end angle. A fourth click,
 * or a right click at any stage after the centre is placed, finalizes the feature. Each preview
 * rebuilds the arc around the centre matrix, reprojects it through the feature's projection model
 * and stores it as a polygon in SRID 4326.
 */
using System.Windows.Forms;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis.Projections;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using Core.Utils.Gis;

namespace ObneNex.Tools.Drawing
{
    internal class DrawArcTool : AbstractDrawTool
    {
        /// <summary>
        /// Stages follow in click order: RADIUS, then ALPHA, then OMEGA.
        /// </summary>
        private enum ArcState
        {
            RADIUS = 1,
            ALPHA = 2,
            OMEGA = 3
        }

        private ArcState _arcState;

        private FeatureProjectionModel _arcModel;
        private GeneralMatrix _arcCenterMatrix;
        private GisPoint _arcCenterGisPoint;
        /// <summary>
        /// False only until the second click; every later click sets it true and it stays true for
        /// all later previews.
        /// </summary>
        private bool _arcToCenter;
        private double _arcRadius;
        private double _arcAlpha;
        private double _arcOmega;

        public DrawArcTool(IToolContext context)
            : base("Draw arc", context)
        {
        }

        private void ExtendArcFeature(GisPoint p)
        {
            var cameraAlt = PositionProvider.CurrentPosition.CurrentAlt;
            var cameraHeight = PositionProvider.CurrentPosition.CameraHeight;

            if (CurrentEditFeature.Geometry == null)
            {
                // The centre's altitude is camera altitude minus camera height, not the altitude
                // of the clicked point.
                var point = new Point(p.Lon, p.Lat, cameraAlt - cameraHeight);
                _arcModel = new FeatureProjectionModel(point, FeatureProjectionModel.Layout.LONLAT);
                
                // Later arcs are built around this matrix and projected back through _arcModel.
                _arcCenterMatrix = _arcModel.MatrixReference;
                _arcCenterGisPoint = p;

                //Starts the process...
                _arcState = ArcState.RADIUS;

                _arcToCenter = false;
                // Start at 0 and end at 360 degrees, so the radius stage previews a whole circle.
                _arcAlpha = 0.0;
                _arcOmega = 360.0;

                AdjustArcFeature(p);
            }
            else
            {
                _arcToCenter = true;

                switch (_arcState)
                {
                    case ArcState.RADIUS:
                        _arcState = ArcState.ALPHA;
                        break;
                    case ArcState.ALPHA:
                        _arcState = ArcState.OMEGA;
                        break;
                    case ArcState.OMEGA:
                        // FinalizeGeometry also deactivates the tool, so no further clicks reach
                        // it.
                        FinalizeGeometry();
                        break;
                }
            }
        }

        /// <summary>
        /// Degrees of angle per unit of distance from the centre: distance 2 gives 50 degrees, and
        /// distance 20 gives 500 % 360 = 140.
        /// </summary>
        const double CIRCLE_OMEGA_STEP = 25.0;

        private void AdjustArcFeature(GisPoint p)
        {
            if (_arcCenterGisPoint != null)
            {
                // The same distance sets the radius or an angle, depending on the stage.
                double distance = _arcCenterGisPoint.GetDistance(p);

                switch (_arcState)
                {
                    case ArcState.RADIUS:
                        _arcRadius = distance;
                        break;
                    case ArcState.ALPHA:
                        // The start angle wraps into the range 0 to 360.
                        _arcAlpha = (distance * CIRCLE_OMEGA_STEP) % 360.0;
                        break;
                    case ArcState.OMEGA:
                        // Only the added sweep wraps, because % binds before +: with alpha 300 and
                        // distance 4 the result is 300 + 100 = 400.
                        _arcOmega = _arcAlpha + (distance * CIRCLE_OMEGA_STEP) % 360.0;
                        break;
                }

                GeneralMatrix circle = _arcModel.ReProject(MatrixtGeometryProvider.Arc
                    (_arcCenterMatrix, _arcRadius, _arcAlpha, _arcOmega, 20, _arcToCenter));

                //Preview the current state of building the geometry
                CurrentEditFeature.Geometry = Core.Utils.Gis.GeoApiGeometriesProvider.NTSGeometricShapeProvider.Polygon(circle);
                // 4326 is WGS 84, which matches the lon/lat coordinates used.
                CurrentEditFeature.Geometry.SRID = 4326;
            }
        }

        protected override void OnSphereMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Right click ends drawing at any step after the centre is placed, saving whatever is previewed.
                if (CurrentEditFeature != null && CurrentEditFeature.Geometry != null)
                    FinalizeGeometry();
            }
            else
            {
                GisPoint gisPoint = GetLatLonFromScreenXY(e.X, e.Y);

                // Presses that cannot be mapped to a world point are ignored.
                if (gisPoint == null)
                    return;

                ExtendArcFeature(gisPoint);
            }
        }

        protected override void OnSphereMouseMove(MouseEventArgs e)
        {
            // Moves before the centre is placed have nothing to preview.
            if (CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
                return;

            GisPoint gisPoint = GetLatLonFromScreenXY(e.X, e.Y);

            if (gisPoint == null)
                return;

            AdjustArcFeature(gisPoint);
        }
    }
}
