/*
 * Draws a single two-point line. The first click creates both vertices at the clicked point, moves
 * drag the second vertex, and the next click finalizes. Map and sphere events share the same two
 * helpers; sphere positions are first resolved from the screen pixel and wrapped in a Point.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using static Core.Utils.Gis.Calculations;

namespace ObneNex.Tools.Drawing
{
    internal class DrawLineTool : AbstractDrawTool
    {
        public DrawLineTool(IToolContext context)
            : base("Draw line", context)
        {
		}

        protected DrawLineTool(string name, IToolContext context)
            : base(name, context)
		{
		}

		private void AdjustCurrentLineFeature(IPoint point)
		{
            // Index 1 is the line's free end; latitude (Y) is passed before longitude (X).
            UpdateCoordinate(point.Y, point.X, point.Z, 1);
            SelectedEditLayer.Invalidate();
		}

		private void FinalizeCurrentLineFeature(IPoint point)
		{
			// If the feature does not already have a two-point geometry,
			// then create a new geometry
			if(CurrentEditFeature.Geometry == null || CurrentEditFeature.Geometry.Coordinates.Count() != 2)
			{
                Coordinate[] coord = new Coordinate[2];
                coord[0] = new CoordinateZ(point.X, point.Y, point.Z);
				coord[1] = new CoordinateZ(point.X, point.Y, point.Z);
				CurrentEditFeature.Geometry = new LineString(coord);
			}
			// If there was already a geometry on this feature, finalize as soon as user clicks
			else
			{
				// Finalize
				FinalizeGeometry();
			}
		}
		
		public override void OnMapMouseMove(IPoint point, MouseEventArgs e)
		{
            base.OnMapMouseMove(point, e);
			if (CurrentEditFeature.Geometry == null || point == null) 
				return;
		
			AdjustCurrentLineFeature(point);
		}

		public override void OnMapMouseDown(IPoint point, MouseEventArgs e)
		{
            base.OnMapMouseDown(point, e);
            if(point == null || CurrentEditFeature == null)
				return;
			
			FinalizeCurrentLineFeature(point);
		}

        protected override void OnSphereMouseMove(MouseEventArgs e)
        {
            if (CurrentEditFeature ==null || CurrentEditFeature.Geometry == null)
                return;
                
            // Pixels without a ground position return null and are ignored.
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
                    return;

            AdjustCurrentLineFeature(new Point(p.Lon, p.Lat, p.Alt));
        }
        
        protected override void OnSphereMouseDown(MouseEventArgs e)
        {
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
                return;

            FinalizeCurrentLineFeature(new Point(p.Lon, p.Lat, p.Alt));
       }
         
    }
}
