/*
 * Builds a grid of line segments on the ground in three clicks. The first click starts a two-point
 * line, the second turns it into a five-point closed ring, and the third computes grid points from
 * that rectangle and finalizes them as a multi-line geometry. Between clicks, mouse moves from the
 * map or the sphere view go to AdjustGridFeature, which stretches the vertices the last click left
 * open, while clicks go to ExtendGridFeature. The projection model, reference points and unit
 * vectors are captured on the second click and read by both later steps, so the clicks must come
 * in that order. Every vertex gets the ground altitude, the current altitude minus the camera
 * height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.GeometryEditing;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Geometries;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Gis;
using Core.Utils.Gis.Projections;


namespace ObneNex.Tools.Drawing
{
    internal class DrawGridTool : AbstractDrawTool
    {
		#region "Grid State"

        /// <summary>
        /// Stage of the grid being drawn. ExtendGridFeature derives it by casting the vertex count
        /// of the current geometry, so the numeric values matter: 1 stands for no geometry yet and
        /// 2 for the two-point line.
        /// </summary>
        private enum GridState
        {
			LINE = 1,		// Grid is a line
			RECTANGLE,		// Grid is a rectangle
			GRID,			// Grid is a (open) grid but defined by its rectangle
			HEIGHT			// Grid light is defined (Height of the square's
		}
	
        /// <summary>
        /// Set on every click by ExtendGridFeature and read by AdjustGridFeature on the moves that
        /// follow, so it records what the last click built rather than what the next click will do.
        /// </summary>
        private GridState _gridState;

		#endregion

		#region "Attributes and properties (per grid)"
		
		/// <summary>
		/// Projection between longitude/latitude and the local ENU frame, built on the second click
		/// from the two-point line; both the rectangle stretch and the grid generation depend on
		/// it.
		/// </summary>
		private FeatureProjectionModel _gridModel = null;

		/// <summary>
		/// Rotation matrices of opposite sign; AdjustGridFeature multiplies the reference unit
		/// vectors by _gridRNeg before scaling them by the cursor distance.
		/// </summary>
		private GeneralMatrix _gridRPos = GeneralMatrix.Rotation(0.0, 0.0, 1.5707963267948966);
		private GeneralMatrix _gridRNeg = GeneralMatrix.Rotation(0.0, 0.0, - 1.5707963267948966);
		
		// Reference Points
		private GeneralMatrix _gridRefPointEnu1 = null;
		/// <summary>
		/// ENU positions of the ring's vertices 0 and 1, the two clicked points, set on the second
		/// click.
		/// </summary>
		private GeneralMatrix _gridRefPointEnu2 = null;

		// Reference Vector, unit vectors
		private GeneralMatrix _gridRefVectNorm1 = null;
		/// <summary>
		/// Normalized copies of those ENU positions, used as offset directions when the rectangle
		/// is stretched.
		/// </summary>
		private GeneralMatrix _gridRefVectNorm2 = null;
		
		// Lengthes
		private double _gridLengthA = 0; 
		private double _gridLengthB =0; 

		#endregion

		#region "Ctor"

        public DrawGridTool(IToolContext context)
            : base("Draw grid", context)
		{
		}

		#endregion

		#region Events handler events

        /// <summary>
        /// Handles a click by creating the line, then the rectangle, then the final grid, each step
        /// reading the geometry the previous click left.
        /// </summary>
        private void ExtendGridFeature(GisPoint p)
		{
            // Maps vertex count to stage: a null geometry gives LINE and the two-point line gives
            // RECTANGLE. The five-point ring gives 5, which names no member, so the switch takes
            // the default branch that builds the grid.
            _gridState = (CurrentEditFeature.Geometry == null)? (GridState)1 : ((GridState)(CurrentEditFeature.Geometry.Coordinates.Count()));
			
			// Ground elevation = CameraPosition - TelvirenTrigoData.CameraElevation
            double currentAltitude = PositionProvider.CurrentPosition.CurrentAlt;
            double cameraElevation = PositionProvider.CurrentPosition.CameraHeight;

            Coordinate[] coordL = null;
			LinearRing ring = null;
			GeneralMatrix projEnu = null;
			List<LineString> coordLABis = null;
			Coordinate[] cdCordRing = null;
			double distWE = 0;
			double distSN = 0;
			GeneralMatrix gridPointsEnu = null;
			List<Coordinate> gridPointsGis = null;

            // Add a new point to the line
            switch(_gridState)
			{
				// Only a line is defined
				case GridState.LINE :
					// Both vertices start at the click; the second one is the vertex
					// AdjustGridFeature moves with the cursor.
					coordL = new Coordinate[2];
                    coordL[0] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);
                    coordL[1] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);
                    CurrentEditFeature.Geometry = new LineString(coordL);
                    break;
				// Rectancgle is defined
				case GridState.RECTANGLE :
					// Reference model
					_gridModel = new FeatureProjectionModel(CurrentEditFeature.Geometry, Core.Utils.Gis.Projections.FeatureProjectionModel.Layout.LONLAT);
					// The model above is built from the two-point line before that line is
					// replaced. The ring keeps those two points as vertices 0 and 1, adds two
					// working vertices at the click for AdjustGridFeature to move, and closes with
					// a copy of vertex 0.
					coordL = new Coordinate[5];
					coordL[0] = CurrentEditFeature.Geometry.Coordinates[0];
					coordL[1] = CurrentEditFeature.Geometry.Coordinates[1];
                    coordL[2] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);
                    coordL[3] = new CoordinateZ(p.Lon, p.Lat, currentAltitude - cameraElevation);
					coordL[4] = new CoordinateZ(coordL[0].X, coordL[0].Y, coordL[0].Z);
                    ring = new LinearRing(coordL);
                    CurrentEditFeature.Geometry = new Polygon(ring);

					// Keep reference points for projection
					// De Gis en enu
					_gridRefPointEnu1 = FeatureProjectionModel.Matrix(_gridModel.Project(CurrentEditFeature.Geometry.Coordinates.Skip(0).Take(1)));
					// Vertices 0 and 1 are taken one at a time through Skip/Take, projected into
					// ENU, and kept together with their unit vectors for the stretch on later
					// moves.
					_gridRefVectNorm1 = Transformations.Normalize(_gridRefPointEnu1);
					_gridRefPointEnu2 = FeatureProjectionModel.Matrix(_gridModel.Project(CurrentEditFeature.Geometry.Coordinates.Skip(1).Take(1)));
					_gridRefVectNorm2 = Transformations.Normalize(_gridRefPointEnu2);
					break;
				// Grid is defined with an height
				case GridState.HEIGHT :
				default :
					// The grid is anchored at the first clicked point's ENU position.
					projEnu = _gridRefPointEnu1;
					coordLABis = new List<LineString>();
					// Lat long 
					cdCordRing = CurrentEditFeature.Geometry.Coordinates;
					// Side lengths come from the ring, vertex 0 to 1 and vertex 1 to 2, passed
					// latitude first, so Y goes before X.
					distWE = Core.Utils.Gis.Calculations.GisPoint.GetDistance(cdCordRing[0].Y, cdCordRing[0].X, cdCordRing[1].Y, cdCordRing[1].X); // LatWest, LongWest, LatEast, LongEast, ElevationShouldBeZero
					distSN = Core.Utils.Gis.Calculations.GisPoint.GetDistance(cdCordRing[1].Y, cdCordRing[1].X, cdCordRing[2].Y, cdCordRing[2].X); // LatSouth, LongSouth, LatNorth, LongNorth, ElevationShouldBeZero
					// Grid spacing comes from the options when they exist, otherwise 0.5.
					gridPointsEnu = MatrixtGeometryProvider.Grid(projEnu, distWE, distSN, OptionsProvider.InMeterOptions != null ? OptionsProvider.InMeterOptions.GridSize : 0.5);
					gridPointsGis = FeatureProjectionModel.Coordinates(_gridModel.ReProject(gridPointsEnu));
					// We need to adjust the altitude by adding the altitude of the current position and removing the camera elevation
					foreach(Coordinate c in gridPointsGis)
					{
						// Flattens every grid point to the ground altitude; for example, altitude
						// 120 and camera height 2 give Z 118.
						c.Z = currentAltitude - cameraElevation;
					}
					// Consecutive points are paired into two-point segments (points 0 and 1, then
					// 2 and 3, and so on), so the loop relies on the grid holding an even number
					// of points.
					for(int i = 0 ;i != gridPointsGis.Count; i+=2)
					{
						List<Coordinate> all = new List<Coordinate>();
						all.Add(gridPointsGis.ElementAt(i));
						all.Add(gridPointsGis.ElementAt(i+1));
	                    coordLABis.Add(new LineString(all.ToArray()));
					}
                    CurrentEditFeature.Geometry = new MultiLineString(coordLABis.ToArray());
					// SRID 4326 marks the coordinates as WGS 84 longitude/latitude.
					CurrentEditFeature.Geometry.SRID = 4326;
					FinalizeGeometry();
					break;
			}
		}
		
		/// <summary>
		/// Handles cursor movement by moving the working vertex of the line, or the two working
		/// vertices of the rectangle; any other stage changes no vertex and only redraws.
		/// </summary>
		private void AdjustGridFeature(GisPoint p)
		{
			if(CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
			{
				return;
			}
			
			// Camera Elevation is included in this procedure
            double currentAltitude = PositionProvider.CurrentPosition.CurrentAlt;
            double cameraElevation = PositionProvider.CurrentPosition.CameraHeight;
			
			int updateCoord = 0; 
			switch(_gridState)
			{
				// Only a line is defined
				case GridState.LINE :
					UpdateCoordinate(p.Lat, p.Lon, currentAltitude - cameraElevation, 1);
					break;
				// Rectancgle is defined
				case GridState.RECTANGLE :
					// For the five-point ring this is index 2, so indices 2 and 3 are the ones
					// moved.
					updateCoord = CurrentEditFeature.Geometry.Coordinates.Length-3;
					// Add new point 
					Coordinate c = CurrentEditFeature.Geometry.Coordinates[1];
					// The distance from vertex 1 to the cursor sets how far both working vertices
					// are offset from the reference points.
					double norm = Core.Utils.Gis.Calculations.GisPoint.GetDistance(c.Y, c.X, p.Lat, p.Lon); // LatWest, LongWest, LatEast, LongEast, ElevationShouldBeZero
					// Vertex 0's reference point is shifted along its rotated unit vector by that
					// distance, while vertex 1's is shifted the opposite way along its own; both
					// results are then reprojected.
					GeneralMatrix enu1 = _gridRefPointEnu1 + (_gridRefVectNorm1 * _gridRNeg).Multiply(norm);
					GeneralMatrix gis1 = _gridModel.ReProject(enu1);
					GeneralMatrix enu2 = _gridRefPointEnu2 - (_gridRefVectNorm2 * _gridRNeg).Multiply(norm);
					GeneralMatrix gis2 =  _gridModel.ReProject(enu2);

					// Reprojected matrices hold longitude in column 0 and latitude in column 1.
					// The point derived from vertex 1 goes to index 2 and the one from vertex 0 to
					// index 3, which keeps the ring's order.
					UpdateCoordinate(gis2.GetElement(0, 1), gis2.GetElement(0, 0), currentAltitude - cameraElevation, updateCoord);
					UpdateCoordinate(gis1.GetElement(0, 1), gis1.GetElement(0, 0), currentAltitude - cameraElevation, updateCoord + 1);
					break;
			}
			// Redraws the edit layer so the preview follows the cursor.
			SelectedEditLayer.Invalidate();
		}
		
		public override void OnMapMouseMove(IPoint point, MouseEventArgs e)
		{
            // Map-view moves are ignored until a geometry exists, that is, until after the first
            // click.
            if (point == null || CurrentEditFeature == null || CurrentEditFeature.Geometry == null)
				{
					return;
				}

            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
			AdjustGridFeature(p);
		}

        public override void OnMapMouseDown(IPoint point, MouseEventArgs e)
        {
            base.OnMapMouseDown(point, e);
            if (point == null || CurrentEditFeature == null)
                return;
            GisPoint p = new GisPoint { Lon = point.X, Lat = point.Y, Alt = point.Z };
            ExtendGridFeature(p);
        }

        protected override void OnSphereMouseMove(MouseEventArgs e)
        {
            if (CurrentEditFeature == null ||  CurrentEditFeature.Geometry == null)
                return;

            // Sphere positions are resolved from the screen pixel; a null result means there is no
            // ground position there and the move is ignored.
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
				return;
                
            
			AdjustGridFeature(p);
        }

        protected override void OnSphereMouseDown(MouseEventArgs e)
        {
            GisPoint p = GetLatLonFromScreenXY(e.X, e.Y);
            if (p == null)
                return;

            ExtendGridFeature(p);
        }

		#endregion
    }
}
