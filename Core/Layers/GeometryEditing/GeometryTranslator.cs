/*
 * Moves one feature's geometry to follow the pointer on screen, either across the ground or up and
 * down. The constructor copies the feature's coordinates and its first coordinate. Each Update
 * turns a screen x,y into yaw and pitch and rewrites every coordinate from those saved originals
 * plus an offset, so repeated updates never build on each other. Commit applies a projected
 * correction after horizontal moves and then commits the layer. Rollback writes the originals
 * back. Each step opens the feature with the layer's Edit and ends with Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using Core.Utils.Gis.Projections;
using Core.Utils.Types;
using Core.Views.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Layers.GeometryEditing
{


    public class GeometryTranslator
    {
        public enum TranslationPlane
        {
            HORIZONTAL,
            VERTICAL
        };

        double _camHeight;

        /// <summary>
        /// Created by the first Update that reaches UpdateGroundPlane or UpdateHeight, then kept
        /// for the rest of this translator's life, including when ObservePlane changes the plane.
        /// </summary>
        Coordinate _offsetCoordinate;
        TranslationPlane _plane;
        Coordinate _coorStart;

        ICanProvideYawPitch _yawPitchProvider;
        List<Coordinate> _coorsOrig;
        Feature _feature;
        IEditLayer _editLayer;
        IScreenToWorldTransformation _screenToWorld;
        private IPosition _position;
        private Pair<double, double> _yawPitch;

        public IEditLayer Layer
        {
            get
            {
                return _editLayer;
            }
        }

        List<Exception> _exceptions = new List<Exception>(); 

		public GeometryTranslator(TranslationPlane plane, IEditLayer editLayer, Feature feature, double camHeight, ICanProvideYawPitch provider, IScreenToWorldTransformation screenToWorld)
		{
            _plane = plane;
            _editLayer = editLayer;
            _camHeight = camHeight;
            // Each coordinate is copied, so these stay the base for every move and for Rollback
            // while the feature itself is edited.
            _coorsOrig = feature.Geometry.Coordinates.Select(x => x.Copy()).ToList();
            _coorStart = feature.Geometry.Coordinate.Copy();
            _yawPitchProvider = provider;
			_feature = feature;
			_screenToWorld = screenToWorld;
		}

		public void ObservePlane(TranslationPlane plane)
		{
			_plane = plane;
		}

		public bool ObservesFeature(Feature f)
		{
			return _feature == f;
		}

		/// <summary>
		/// Does nothing if position is null or no yaw and pitch exist for this screen point; the
		/// position is stored before the yaw and pitch check.
		/// </summary>
		public void Update(int x, int y, IPosition position)
		{
            if (position == null) return;
            _position = position;
            _yawPitch = _yawPitchProvider.GetYawPitchFromScreenXY(x, y);
            if (_yawPitch == null) return;

			switch (_plane)
			{
				case TranslationPlane.HORIZONTAL:
                    UpdateGroundPlane(x, y);
					break;
				case TranslationPlane.VERTICAL:
                    UpdateHeight(x, y);
					break;
			}
		}

        void UpdateGroundPlane(int x, int y)
        {
            // The view ray is cut at height 0; a null result means no ground hit, and the geometry
            // is left as it was.
            var coord2D = GetLatLon(_yawPitch.First, _yawPitch.Second, 0.0);
            if (coord2D == null) return;
            
            double lat = coord2D.Lat;
            double lon = coord2D.Lon;

            //geometry must be updated to intersect
            var f = _editLayer.Edit(_feature);
            
            // The first hit fixes how far the pointer sits from the start point, so the feature
            // moves by how far the hit moves rather than jumping to it. Example: start X 10 and
            // first lon 10.5 give offset 0.5 and offsetX 0 (no move); a later lon 11 gives offsetX
            // -0.5, so each X becomes its original plus 0.5.
            if (_offsetCoordinate == null) _offsetCoordinate = new CoordinateZ(lon - _coorStart.X, lat - _coorStart.Y, 0.0);
            
            double offsetX = _coorStart.X - (lon - _offsetCoordinate.X);
            double offsetY = _coorStart.Y - (lat - _offsetCoordinate.Y);

            // Indexes _coorsOrig by the same position, so the geometry is expected to keep its
            // coordinate count during the edit.
            for (int i = 0; i != f.Geometry.Coordinates.Count(); i++)
            {
                f.Geometry.Coordinates[i].Y = _coorsOrig[i].Y - offsetY;
                f.Geometry.Coordinates[i].X = _coorsOrig[i].X - offsetX;
            }

            f.Save();
        }

        void UpdateHeight(int x, int y)
        {
            double lat = _position.CurrentLat;
            double lon = _position.CurrentLon;
            
            // geometry must be updated to intersect
            var f = _editLayer.Edit(_feature);

            // Height is taken from the pitch and the camera's ground distance to the start point.
            double coorZ = GetHeight(_yawPitch.Second, _coorStart, lat, lon);

            // Same scheme as the ground move, on Z only: the first update gives offsetZ 0, and
            // later ones shift every Z by the change in computed height.
            if (_offsetCoordinate == null) _offsetCoordinate = new CoordinateZ(0, 0, coorZ - _coorStart.Z);

            double offsetZ = _coorStart.Z - (coorZ - _offsetCoordinate.Z);

            for (int i = 0; i != f.Geometry.Coordinates.Count(); i++)
            {
                f.Geometry.Coordinates[i].Z = _coorsOrig[i].Z - offsetZ;
            }

            f.Save();
        }

        Calculations.GisPoint GetLatLon(double yaw, double pitch, double height)
		{
			var coordinate = _screenToWorld.YawPitchToWorld(_position, yaw, pitch, height);
            return ToGisPoint(coordinate);
		}

        static Calculations.GisPoint ToGisPoint(WorldCoordinate coordinate)
        {
            // A null coordinate becomes a null point, which UpdateGroundPlane treats as no hit.
            if (coordinate == null)  return null;

            var coord = new Calculations.GisPoint();
            coord.Alt = coordinate.Coordinate.Z;
            coord.Lat = coordinate.Coordinate.Y;
            coord.Lon = coordinate.Coordinate.X;
            coord.Tag = coordinate.Tag;
            return coord;
        }

        public void Commit()
        {
            try
            {
                // Only horizontal moves are corrected, since their X and Y offsets were added
                // directly to longitude and latitude.
                if (_plane == TranslationPlane.HORIZONTAL) ENUCorrection();

                _editLayer.Invalidate();
                _editLayer.Commit();
            }
            catch (Exception ex)
            {
                // A failure is recorded here and passed on, so the caller learns that the commit
                // did not happen.
                _exceptions.Add(ex);
                // Rethrown after recording, so the exception still reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Measures the move in a projection centred on the start point: the shift of the current
        /// first coordinate from the origin is added to every projected original, and the sum is
        /// projected back. The whole shape moves by one local offset instead of by equal degree
        /// steps.
        /// </summary>
        void ENUCorrection()
        {
            var f = _editLayer.Edit(_feature);
            var origin = _coorStart;
            var targetFeature = f.Geometry.Coordinate;

            var featureProjectionModel = new FeatureProjectionModel(new Point(origin), FeatureProjectionModel.Layout.LONLAT);

            var targetFeatureProjectedPoint = featureProjectionModel.Project(new List<Coordinate> {targetFeature}).First();
            var originProjectedPoint = featureProjectionModel.Project(new List<Coordinate> {origin}).First();

            var E_N_UDiffInENUcoordinates = new CoordinateZ(
                 targetFeatureProjectedPoint.X - originProjectedPoint.X,
                 targetFeatureProjectedPoint.Y - originProjectedPoint.Y,
                 targetFeatureProjectedPoint.Z - originProjectedPoint.Z);

            var reProjectCoordinates = featureProjectionModel.Project(_coorsOrig);

            // (destinationENU =) originENU + (targetIJKlocation - originIJK)
            for (int i = 0; i != reProjectCoordinates.Count; i++)
            {
                reProjectCoordinates[i].X += E_N_UDiffInENUcoordinates.X;
                reProjectCoordinates[i].Y += E_N_UDiffInENUcoordinates.Y;
                reProjectCoordinates[i].Z += E_N_UDiffInENUcoordinates.Z;

            }

            // inverst the projection to IJK
            var destinationCoordinatesInIJK = featureProjectionModel.ReProject(reProjectCoordinates);

            // loop over feature geometry points and save coordinates.
            for (int i = 0; i != f.Geometry.Coordinates.Count(); i++)
            {
                f.Geometry.Coordinates[i].CoordinateValue = destinationCoordinatesInIJK[i];
            }

            f.Save();
        }
		
		/// <summary>
		/// Restores the original coordinates and saves, without committing the layer.
		/// </summary>
		public void Rollback()
		{
            var f = _editLayer.Edit(_feature);

            for (int i = 0; i != f.Geometry.Coordinates.Count(); i++)
            {
                f.Geometry.Coordinates[i].CoordinateValue = _coorsOrig[i];
            }

            f.Save();
		}

        /// <summary>
		/// Get the height for a pitch.
		/// </summary>
		/// <param name="pitch">pitch angle in degrees</param>
		/// <param name="baseLocation">base coordinate</param>
		/// <param name="lat">Actual latitude</param>
		/// <param name="lon">Actual longitude</param>
        private double GetHeight(double pitch, ICoordinate baseLocation, double lat, double lon)
        {
            double distance = Calculations.GetDistance(lat, lon, baseLocation.Y, baseLocation.X);
            // Camera height plus the rise along the pitch over the ground distance. Example: base
            // Z 0, camera height 2, pitch 45 and distance 10 give 0 + 2 + 1·10 = 12.
            double z = (baseLocation.Z + _camHeight + (Math.Tan(Math.PI * pitch / 180) * distance));
            return z;
        }
    }
}
