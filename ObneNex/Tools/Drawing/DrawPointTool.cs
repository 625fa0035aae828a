/*
 * Places a single point. Each map or sphere click replaces the feature's geometry with a point at
 * the clicked position and finalizes it at once, so there is no preview step.
 */
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using static Core.Utils.Gis.Calculations;


namespace ObneNex.Tools.Drawing
{
    internal class DrawPointTool : AbstractDrawTool
    {
        public DrawPointTool(IToolContext context)
            : base("Draw point", context)
		{
		}
		
		/// <summary>
		/// Adjust and finalize the feature to the screen position
		/// </summary>
		public override void OnMapMouseDown(IPoint point, MouseEventArgs e)
		{
            base.OnMapMouseDown(point, e);
            if (point == null || CurrentEditFeature == null)
                return;
			AdjustCurrentPointFeature(point);
		}

        private void AdjustCurrentPointFeature(IPoint point)
		{
            CurrentEditFeature.Geometry = new Point(point.X, point.Y, point.Z);
            FinalizeGeometry();
		}

        protected override void OnSphereMouseDown(MouseEventArgs e)
        {
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
                return;

            // The sphere position is converted with ToPoint before taking the shared path; pixels
            // without a ground position are ignored.
            AdjustCurrentPointFeature(ToPoint(p));
        }
    }
}
