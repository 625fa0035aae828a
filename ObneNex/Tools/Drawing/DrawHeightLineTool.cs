/*
 * Draws a polyline whose added vertices can rise or fall relative to the previous one, driven from
 * the sphere view. A left click starts a two-point line at ground level or appends a copy of the
 * last vertex. Mouse moves then reshape that last vertex: across the ground at the stored height
 * offset while Ctrl is held, or otherwise straight above the previous vertex at a height taken
 * from the view pitch. A middle click cancels and a right click finalizes once two vertices exist;
 * both reset the offset.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Types;
using Core.Views.Interfaces;


namespace ObneNex.Tools.Drawing
{
    /// <summary>
	/// Draw a line at a height about de height of the current H position
	/// </summary>
    internal class DrawHeightLineTool : AbstractDrawTool
    {
		/// <summary>
		/// Offset of the working vertex above ground, where ground is the current altitude minus
		/// the camera height. It is set when a vertex is appended and reset to 0 on a new line, a
		/// cancel or a finalize.
		/// </summary>
		private double _currentHeight;
		
        public DrawHeightLineTool(IToolContext context)
            : base("Draw height line", context)
		{
		}

        protected DrawHeightLineTool(string name, IToolContext context)
            : base(name, context)
		{
		}

        protected override void OnSphereMouseMove(MouseEventArgs e)
		{
			// If no feature is defined on this layer return
            if (CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
			{
				return;
			}
            // With Ctrl held, the working vertex follows the cursor across the ground at the
            // stored offset; for example, altitude 120, camera height 2 and offset 5 give Z 123.
            if ((Control.ModifierKeys & Keys.Control) > 0)
			{
                GisPoint p = GetLatLonFromScreenXY(e.X, e.Y, _currentHeight);
                if (p == null)
                    return;

                ICoordinate[] _coordi = CurrentEditFeature.Geometry.Coordinates;
                UpdateCoordinate(p.Lat, p.Lon, PositionProvider.CurrentPosition.CurrentAlt + _currentHeight - PositionProvider.CurrentPosition.CameraHeight, _coordi.Length - 1);
			}
			else
			{
				// Without Ctrl, the working vertex stays at the previous vertex's latitude and
				// longitude, and only its height follows the view pitch.
				ICoordinate[] coordi = CurrentEditFeature.Geometry.Coordinates;
				double height = 0;
                ICanProvideYawPitch yawPitchProvider = YawPitchProvider;
                if (yawPitchProvider == null)
                    return;

                Pair<double, double> couple = yawPitchProvider.GetYawPitchFromScreenXY(e.X, e.Y);
				
                if (couple == null)
                    return;

				ICoordinate baseLocation = coordi[0];
				// Height is always measured from the line's first vertex, whichever vertex is
				// being moved.
				height = GetHeight(couple.first, couple.second, baseLocation);
                UpdateCoordinate(coordi[coordi.Length - 2].Y, coordi[coordi.Length - 2].X, height, coordi.Length - 1);
			}
            SelectedEditLayer.Invalidate();
		}

        protected override void OnSphereMouseDown(MouseEventArgs e)
        {
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y, _currentHeight);

            // This returns only when both are null. An existing line can still be extended without
            // a ground position, because extension copies the last vertex and never reads p.
            if (CurrentEditFeature.Geometry == null && p == null)
                return;
            
            if (e.Button == MouseButtons.Left)
            {
                ExtendHeightLineFeature(p);
            }
            else if (e.Button == MouseButtons.Middle)
            {
                _currentHeight = 0;
                Cancel();
                return;
            }
            else if (e.Button == MouseButtons.Right && CurrentEditFeature.Geometry != null && CurrentEditFeature.Geometry.Coordinates.Length >= 2)
            {
                _currentHeight = 0;
                FinalizeGeometry();
                return;
            }
		}

        private void ExtendHeightLineFeature(GisPoint p)
        {
            double currentAltitude = PositionProvider.CurrentPosition.CurrentAlt;
            double cameraElevation = PositionProvider.CurrentPosition.CameraHeight;
            if (CurrentEditFeature.Geometry == null)
            {
                Coordinate[] coordi = new Coordinate[2];
                coordi[0] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);
                coordi[1] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);

                CurrentEditFeature.Geometry = new LineString(coordi);
                _currentHeight = 0; 
				return;
            }
            else if (CurrentEditFeature.Geometry is ILineString)
            {
                var coord = new List<Coordinate>(CurrentEditFeature.Geometry.Coordinates);

                // Add a new point
                Coordinate c = coord[coord.Count - 1];
                
                // The new vertex is a copy of the last one, so it starts in the same place until a
                // move reshapes it.
                coord.Add(new CoordinateZ(c.X, c.Y, c.Z));

                CurrentEditFeature.Geometry = new LineString(coord.ToArray());

                // Records the copied vertex's height above ground so that Ctrl moves keep it; Z
                // 110 with a ground altitude of 118 gives -8.
                _currentHeight = coord[coord.Count - 1].Z - (currentAltitude - cameraElevation);
            }
        }

        /// <summary>
        /// Returns the base vertex's Z plus the camera height plus tan(pitch) times the distance
        /// from the camera position to that vertex, with pitch in degrees. For example, Z 100,
        /// camera height 2, pitch 10 and distance 50 give about 110.8.
        /// </summary>
        private double GetHeight(double yaw, double pitch, ICoordinate baseLocation)
        {
            double lat = PositionProvider.CurrentPosition.CurrentLat;
            double height = PositionProvider.CurrentPosition.CameraHeight;
            double lon = PositionProvider.CurrentPosition.CurrentLon;
            double distance = GisPoint.GetDistance(lat, lon, baseLocation.Y, baseLocation.X);
            double outHeight = (baseLocation.Z + height) + System.Math.Tan((System.Math.PI * pitch / 180)) * distance;
            return outHeight;
        }
    }
}
