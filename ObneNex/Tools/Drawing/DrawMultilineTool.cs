/*
 * Draws a polyline vertex by vertex from either the map or the sphere view. A left click starts a
 * two-point line or appends a vertex at the click, and mouse moves keep dragging the last vertex.
 * A middle click cancels, and a right click finalizes once the line has two or more vertices. Both
 * views feed the same ExtendMultiLineFeature.
 */
using System;
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using static Core.Utils.Gis.Calculations;
using System.Collections.Generic;

namespace ObneNex.Tools.Drawing
{
    /// <summary>
    /// Draw multilines
    /// </summary>
	internal class DrawMultilineTool : AbstractDrawTool
	{
		public DrawMultilineTool(IToolContext context)
            : base("Draw multiline", context)
		{
		}
		
		protected DrawMultilineTool(string name, IToolContext context)
            : base(name, context)
		{
		}

        protected override void OnSphereMouseMove(MouseEventArgs e)
		{
			if (CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
				return;

            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
                return;

            Coordinate[] coordi = CurrentEditFeature.Geometry.Coordinates;
            // The last vertex is the rubber-band point that follows the cursor until the next
            // click fixes it.
            UpdateCoordinate(p.Lat, p.Lon, p.Alt, coordi.Length - 1);
            SelectedEditLayer.Invalidate();
		}

		public override void OnMapMouseMove(IPoint point, MouseEventArgs e)
		{
			if (point == null || CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
				return;

            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
            Coordinate[] coordi = CurrentEditFeature.Geometry.Coordinates;
            UpdateCoordinate(p.Lat, p.Lon, p.Alt, coordi.Length - 1);
            SelectedEditLayer.Invalidate();
		}

        protected override void OnSphereMouseDown(MouseEventArgs e)
		{
            // Exceptions thrown while handling the sphere click are caught and discarded, so they
            // don't propagate out of this handler.
            try
            {
                // Line could always be canceled (or clicked) by pressing middle key.
                GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
                if (p == null)
            					return;


                if (e.Button == MouseButtons.Left)
                {
                    ExtendMultiLineFeature(p);
                }
                else if (e.Button == MouseButtons.Middle)
                {
                    Cancel();
                    return;
                }
                else if (e.Button == MouseButtons.Right && CurrentEditFeature.Geometry.Coordinates.Length >= 2)
                {
                    FinalizeGeometry();
                }
            }
            catch (Exception)
            {
                ;
            }
		}
		
		/// <summary>
		/// Adjust and finalize the feature to the screen position
		/// </summary>
		public override void OnMapMouseDown(IPoint point, MouseEventArgs e)
		{
            // Control with middle/left button
            base.OnMapMouseDown(point, e);
            if (point == null || CurrentEditFeature == null)
                return;
            GisPoint p = new GisPoint { Lon = point.Coordinate.X, Lat = point.Coordinate.Y, Alt = point.Coordinate.Z };
            if (p == null)
                return;

            if(e.Button == MouseButtons.Left)
            {
				    ExtendMultiLineFeature(p);
            }
            else if (e.Button == MouseButtons.Middle)
            {
                Cancel();
                return;
            }
            else if (e.Button == MouseButtons.Right && CurrentEditFeature.Geometry != null && CurrentEditFeature.Geometry.Coordinates.Length >= 2)
            {
                FinalizeGeometry();
            }
		}

        /// <summary>
        /// The first click duplicates the point so the second copy can follow the cursor. A later
        /// click appends a vertex at the click and leaves the previous moving end where the last
        /// move put it, normally at the same spot; the new vertex then becomes the moving end.
        /// </summary>
        private void ExtendMultiLineFeature(GisPoint p)
        {
            if (CurrentEditFeature.Geometry == null)
            {
                Coordinate[] coordi = new Coordinate[2];
                coordi[0] = new CoordinateZ(p.Lon, p.Lat, p.Alt);
                coordi[1] = new CoordinateZ(p.Lon, p.Lat, p.Alt);
                CurrentEditFeature.Geometry = new LineString(coordi);
                return;
            }
            else if (CurrentEditFeature.Geometry is ILineString)
            {
                var list = new List<Coordinate>(CurrentEditFeature.Geometry.Coordinates);

                // Add a new point
                list.Add(new CoordinateZ(p.Lon, p.Lat, p.Alt));

                CurrentEditFeature.Geometry = new LineString(list.ToArray());
            }
        }	
    }
}
