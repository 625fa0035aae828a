/*
 * Lets the user draw a polygon by clicking, either on the map or on the sphere view, where screen
 * positions are first turned into lat/lon. A left click adds a vertex through
 * ExtendPolygonFeature. That method grows CurrentEditFeature.Geometry from nothing to a two-point
 * LineString and then to a closed Polygon. Mouse moves keep dragging the trailing vertex to the
 * cursor through UpdateCoordinate. A middle click cancels, and a right click finalizes once the
 * geometry holds more than two coordinates.
 */
using Core.Layers.GeometryEditing;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Telviren.SDK;
using Telviren.SDK.Data.Types;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis.Projections;
using ObneNex.Interfaces;
using ObneNex.Tools.Drawing;

namespace ObneNex.Tools.Drawing
{
    internal class DrawPolygonTool : AbstractDrawTool 
    {
        public DrawPolygonTool(IToolContext context)
            : base("Draw polygon", context) {
        }

        /// <summary>
        /// Lets derived tools, such as the polygon measurement tool, reuse this drawing behaviour
        /// under their own tool name.
        /// </summary>
        protected DrawPolygonTool(string name, IToolContext context)
            : base(name, context) {
        }

        #region Sphere
        protected override void OnSphereMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // A null lat/lon means the click did not hit the sphere, so the click is ignored.
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
            {
                return;
            }

            switch (e.Button)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    ExtendPolygonFeature(p);
                    break;
                case System.Windows.Forms.MouseButtons.Middle:
                    Cancel();
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    // A two-point LineString holds only the first vertex and the trailing one, so
                    // finalizing needs the Polygon stage; the smallest accepted ring has four
                    // coordinates, e.g. A, B, C, A.
                    if (CurrentEditFeature.Geometry != null && CurrentEditFeature.Geometry.Coordinates.Length > 2)
                    {
                        FinalizeGeometry();
                    }
                    break;
            }
        }
        #endregion

        #region Map

        public override void OnMapMouseDown(IPoint point, System.Windows.Forms.MouseEventArgs e) {
            base.OnMapMouseDown(point, e);
            // The base handler runs first; without an edit feature there is nothing to extend.
            if (CurrentEditFeature == null)
                return;

            switch (e.Button) {
                case System.Windows.Forms.MouseButtons.Left:
                    // The map point carries X as longitude, Y as latitude and Z as altitude.
                    ExtendPolygonFeature(new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z });
                    break;
                case System.Windows.Forms.MouseButtons.Middle:
                    Cancel();
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    if (CurrentEditFeature.Geometry != null && CurrentEditFeature.Geometry.Coordinates.Length > 2)
                    {
                        FinalizeGeometry();
                    }
                    break;
            }
        }
        
        public override void OnMapMouseMove(IPoint point, System.Windows.Forms.MouseEventArgs e) {
            if ((CurrentEditFeature == null) || (CurrentEditFeature.Geometry == null)) {
                return;
            }

            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
            if (p == null) {
                return;
            }
            // Picks the trailing vertex: for a LineString it is the last coordinate (index 1 of
            // 2), and for a Polygon it is the one before the closing copy, e.g. index 3 in A, B,
            // C, P, A; any other geometry keeps index 0.
            int insertPosition = 0;
            ICoordinate[] coords = CurrentEditFeature.Geometry.Coordinates;
            if (CurrentEditFeature.Geometry is ILineString) {
                insertPosition = coords.Length-1;
            }
            else if (CurrentEditFeature.Geometry is IPolygon) {
                insertPosition = coords.Length - 2;
            }
            UpdateCoordinate(p.Lat, p.Lon, p.Alt, insertPosition);
            // Redraws the edit layer so the trailing vertex visibly follows the cursor.
            SelectedEditLayer.Invalidate();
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
            // Same trailing-vertex choice as the map mouse-move handler.
            int insertPosition = 0;
            Coordinate[] coords = CurrentEditFeature.Geometry.Coordinates;
            if (CurrentEditFeature.Geometry is ILineString)
            {
                insertPosition = coords.Length-1;
            }
            else if (CurrentEditFeature.Geometry is IPolygon)
            {
                insertPosition = coords.Length - 2;
            }
            UpdateCoordinate(p.Lat, p.Lon, p.Alt, insertPosition);
            SelectedEditLayer.Invalidate();
        }
        #endregion

        #region AbstractDrawTool implementation
        #endregion

        #region Private methods

        /// <summary>
        /// Each click fixes the current trailing vertex and adds a new trailing vertex at the
        /// click; the geometry is rebuilt each time because its coordinate count changes.
        /// </summary>
        private void ExtendPolygonFeature(GisPoint p)
        {
            if (CurrentEditFeature.Geometry == null)
            {
                var cord = new Coordinate[2];
                cord[0] = new CoordinateZ(p.Lon, p.Lat, p.Alt);
                cord[1] = new CoordinateZ(p.Lon, p.Lat, p.Alt); //Letzter Punkt wird dem Mauszeiger nachgeführt
                CurrentEditFeature.Geometry = new LineString(cord);
                return;
            }
            if (CurrentEditFeature.Geometry is ILineString)
            {
                // The LineString's second point becomes fixed and the click becomes the trailing
                // vertex. A copy of the first point closes the ring, which LinearRing requires.
                var cord = new Coordinate[4];
                cord[0] = CurrentEditFeature.Geometry.Coordinates[0];
                cord[1] = CurrentEditFeature.Geometry.Coordinates[1];
                cord[2] = new CoordinateZ(p.Lon, p.Lat, p.Alt); //Letzter Punkt wird dem Mauszeiger nachgeführt
                cord[3] = new CoordinateZ(cord[0].X, cord[0].Y, cord[0].Z);
               
                var linearRing = new LinearRing(cord);
                var polygon = new Polygon(linearRing);

                CurrentEditFeature.Geometry = polygon;
                return;
            }
            if (CurrentEditFeature.Geometry is IPolygon)
            {
                var oldPolygon = CurrentEditFeature.Geometry as IPolygon;

                // Copies every coordinate except the closing one, then appends the click and a
                // fresh closing copy; e.g. A, B, C, A (4 coordinates) becomes A, B, C, P, A (5).
                var cord = new Coordinate[oldPolygon.Coordinates.Length + 1];
                for (int i = 0; i < oldPolygon.Coordinates.Length - 1; i++)
                {
                    cord[i] = oldPolygon.Coordinates[i];
                }
                cord[cord.Length - 2] = new CoordinateZ(p.Lon, p.Lat, p.Alt); //Letzter Punkt wird dem Mauszeiger nachgeführt
                cord[cord.Length - 1] = new CoordinateZ(cord[0].X, cord[0].Y, cord[0].Z);

                var linearRing = new LinearRing(cord);
                var polygon = new Polygon(linearRing);

                CurrentEditFeature.Geometry = polygon;
            }
        }
        #endregion
    }
}
