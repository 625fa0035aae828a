/*
 * Converts a yaw and pitch seen from a camera position into a geographic world coordinate by
 * casting a ray in ECEF against nearby polygons of the surface-measurement layer, with a plane
 * under the camera as fallback. The camera's ECEF position, that ground plane and the nearby
 * polygons are cached and rebuilt only when the position changes or the surface layer commits.
 * Each call tests the ray against the cached polygons and the ground plane, keeps the nearest hit,
 * converts it back to geographic form and returns it with the rotation of the surface hit, or null
 * when nothing was hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using static Core.Utils.Gis.Calculations;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using OpenTK;

using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Gis;

namespace Core.Visualizers.SurfaceMeasurement
{
    internal class SurfaceScreenToWorldTransformation : IScreenToWorldTransformation
    {
        private readonly ILayerManager _layerManager;

        private ISurfaceMeasurementLayer _surfaceLayer;
        internal ISurfaceMeasurementLayer SurfaceLayer { get { return _surfaceLayer; } }

        /// <summary>
        /// Half the side of the square query box around the ground point, in ECEF X and Y units;
        /// with 50 and a ground point at X = 1000 the box spans X 950 to 1050. Z is not limited.
        /// </summary>
        private double _boundingBoxRadius = 50;

        private List<Polygon3d> _currentSelection = new List<Polygon3d>();

        private IPosition _currentPosition;
        private Vector3d _currentCameraEcefPosition;
        private Plane3d _currentGroundPlane;

        /// <summary>
        /// Starts true so the first call always builds the cache; OnSurfaceLayerCommit sets it
        /// again to force a rebuild after the layer commits.
        /// </summary>
        private bool _surfaceLayerChanged = true;

        private readonly Matrix4d GroundPlaneMatrix;
        private readonly Matrix4d WallMatrix;
        /// <summary>
        /// Rotation returned with each result: reset to the identity GroundPlaneMatrix on every
        /// call and replaced by the Rotation of the nearest hit.
        /// </summary>
        private Matrix4d _planeMatrix;


        public SurfaceScreenToWorldTransformation(ILayerManager layerManager)
        {
            this.GroundPlaneMatrix = Matrix4d.Identity;
            this.WallMatrix = makeRotationDir(Vector3d.UnitY, Vector3d.UnitZ);
            _planeMatrix = GroundPlaneMatrix;

            _layerManager = layerManager;
            // Any layer added or removed triggers a fresh search, so a surface layer created later
            // is picked up.
            _layerManager.LayerAddedEvent += (s, a) => FindSurfaceLayer();
            _layerManager.LayerRemovedEvent += (s, a) => FindSurfaceLayer();
            FindSurfaceLayer();
        }

        private void FindSurfaceLayer()
        {
            // First ISurfaceMeasurementLayer in the manager, or null when there is none.
            _surfaceLayer = _layerManager.CopyLayers().OfType<ISurfaceMeasurementLayer>().FirstOrDefault();
            if (_surfaceLayer != null)
            {
                _surfaceLayer.Committed += OnSurfaceLayerCommit;
            }
        }

        private void OnSurfaceLayerCommit(object sender, EventArgs e)
        {
            // Subscriptions to earlier layers stay attached, so commits from any layer other than
            // the current one are ignored here.
            if (Object.ReferenceEquals(sender, _surfaceLayer))
            {
                _surfaceLayerChanged = true;
            }
        }

        /// <summary>
        /// Direction is normalized in the constructor, so the distance RayPlaneIntersect finds is
        /// measured along the ray in ECEF units.
        /// </summary>
        private struct Ray3d
        {
            public Vector3d Point;
            public Vector3d Direction;

            public Ray3d(Vector3d p, Vector3d d)
            {
                Point = p;
                Direction = d;
                Direction.Normalize();
            }
        }

        private struct Plane3d
        {
            public Vector3d Point;
            public Vector3d Normal;

            public Plane3d(Vector3d p, Vector3d n)
            {
                Point = p;
                Normal = n;
                Normal.Normalize();
            }
        }

        /// <summary>
        /// Points are the vertices in order; Rotation is the orientation reported when this polygon
        /// is the nearest hit. The ground entry has null Points and the identity rotation.
        /// </summary>
        private struct Polygon3d
        {
            public Vector3d[] Points;
            public Plane3d Plane;
            public Matrix4d Rotation;

            public Polygon3d(Vector3d[] points, Plane3d p, Matrix4d r)
            {
                Points = points;
                Plane = p;
                Rotation = r;
            }

            public Polygon3d(Vector3d[] points, Plane3d p)
            {
                Points = points;
                Plane = p;
                Rotation = Matrix4d.Identity;
            }
        }

        private Vector3d ToECEFVector(double x, double y, double z)
        {
            Telviren.SDK.Data.Types.GeneralMatrix ecefOriginMatrix =
                new Telviren.SDK.Data.Types.GeneralMatrix(new List<double> { x, y, z }.ToArray(), 3).Transpose();

            Telviren.SDK.Data.Types.GeneralMatrix ecefMatrix =
                GeneralMatrixGis.GEO2ECEF(ecefOriginMatrix);

            return new Vector3d(ecefMatrix.GetElement(0, 0), ecefMatrix.GetElement(0, 1), ecefMatrix.GetElement(0, 2));
        }

        private Envelope CreateBoundingBox(Vector3d vector)
        {
            var result = new Envelope(vector.X - _boundingBoxRadius, vector.X + _boundingBoxRadius, vector.Y - _boundingBoxRadius, vector.Y + _boundingBoxRadius);
            return result;
        }

        public WorldCoordinate YawPitchToWorld(IPosition position, double yaw, double pitch, double height)
        {
            WorldCoordinate result;

            Vector3d hitPoint = Vector3d.Zero;

            //recalculate currents
            if (_surfaceLayerChanged || !position.Equals(_currentPosition))
            {
                _surfaceLayerChanged = false;

                _currentPosition = position;

                _currentCameraEcefPosition = ToECEFVector(position.CurrentLat, position.CurrentLon, position.CurrentAlt);
                // The ground plane passes through the point CameraHeight below the camera, its
                // normal pointing from there up to the camera; with altitude 120 and CameraHeight
                // 2 the plane lies at altitude 118.
                var groundPlaneOrigin = ToECEFVector(position.CurrentLat, position.CurrentLon, position.CurrentAlt - position.CameraHeight);

                _currentGroundPlane = new Plane3d(groundPlaneOrigin, _currentCameraEcefPosition - groundPlaneOrigin);


                _currentSelection.Clear();
                if (_surfaceLayer != null)
                {
                    var featureList = _surfaceLayer.Query(CreateBoundingBox(groundPlaneOrigin), EPSG.ECEF).ToList();

                    foreach (Feature f in featureList)
                    {
                        // Each feature must carry its plane normal as a point under
                        // ECEF_NORM_PLANE and its outline under ECEF_GEOM; the casts throw if the
                        // values have other types.
                        var polyNormal = (IPoint)f.Attributes["ECEF_NORM_PLANE"];
                        var polyGeometry = (IGeometry)f.Attributes["ECEF_GEOM"];

                        Vector3d polyVectorNormal = new Vector3d(polyNormal.X, polyNormal.Y, polyNormal.Z);

                        Vector3d[] polyPoints = new Vector3d[polyGeometry.Coordinates.Count()];
                        for (int i = 0; i < polyPoints.Count(); i++)
                        {
                            polyPoints[i] = new Vector3d(polyGeometry.Coordinates[i].X, polyGeometry.Coordinates[i].Y, polyGeometry.Coordinates[i].Z);
                        }

                        // Needs at least two coordinates; the first edge serves as the up vector
                        // of the polygon's rotation, whose third row is the plane normal.
                        var firstEdge = (polyPoints[0] - polyPoints[1]);
                        firstEdge.Normalize();

                        var polyPlane = new Plane3d(polyPoints[0], polyVectorNormal);
                        _currentSelection.Add(new Polygon3d(polyPoints, polyPlane, makeRotationDir(polyVectorNormal, firstEdge)));

                    }
                }

            }

            //perform scene selection test
            var ray = new Ray3d(_currentCameraEcefPosition, CreateWGS84ToECEFDirectionWithCurrentHeading(yaw, pitch, position.CurrentLat, position.CurrentLon, position.CurrentHeading));

            // Reset so a ray that hits no polygon reports the ground rotation.
            _planeMatrix = GroundPlaneMatrix;

            var planeHits = new List<Polygon3d>();
            var planeHitDistances = new List<Vector3d>();

            foreach (Polygon3d p in _currentSelection)
            {
                var planeResult = RayConvexPolygonIntersect(ray, p);
                if (planeResult != Vector3d.Zero)
                {
                    planeHitDistances.Add(planeResult);
                    planeHits.Add(p);
                }
            }

            //perform fall back base plane selection test
            hitPoint = RayPlaneIntersect(ray, _currentGroundPlane);

            //snap ground
            if (hitPoint != Vector3d.Zero && planeHitDistances.Count > 0){
                // The ground hit joins the comparison only when some polygon was hit; otherwise
                // hitPoint already holds the ground hit, or Zero, and is used as it is.
                planeHitDistances.Add(hitPoint);
                planeHits.Add(new Polygon3d(null, _currentGroundPlane, Matrix4d.Identity));
            }

            //find nearest "hit" 
            if (planeHitDistances.Count > 0)
            {
                // Compares squared distances from the camera, which keep the same order as true
                // distances without a square root. The strict less-than keeps the first of equal
                // hits, and polygons come before the ground entry.
                var dist = Double.MaxValue;
                double temp = Double.MaxValue;
                for (int i = 0; i < planeHitDistances.Count; i++)
                {
                    var hitsdistance = planeHitDistances[i] - _currentCameraEcefPosition;
                    temp = Vector3d.Dot(hitsdistance, hitsdistance);
                    if (temp < dist){
                    dist = temp;
                        hitPoint = planeHitDistances[i];
                        _planeMatrix = planeHits[i].Rotation;
                    }
                    
                }
            }

            //if found, transform to Geo and create result object
            if (!hitPoint.Equals(Vector3d.Zero))
            {
                // X takes element 1 and Y element 0, reversing the latitude-first order used on
                // the way in, so X holds longitude and Y latitude.
                var ecefMatrix = new Telviren.SDK.Data.Types.GeneralMatrix(new List<double>{hitPoint.X, hitPoint.Y, hitPoint.Z}.ToArray(), 3).Transpose();
                var geoMatrix = GeneralMatrixGis.ECEF2GEO(ecefMatrix);
                result = new WorldCoordinate(new NetTopologySuite.Geometries.CoordinateZ()
                {
                    X = geoMatrix.GetElement(0,1),
                    Y = geoMatrix.GetElement(0,0),
                    Z = geoMatrix.GetElement(0,2)
                }, _planeMatrix);
            }
            else
            {
                result = null;
            }
            return result;

        }

        private Coordinate Transform(GisPoint result)
        {
            return new NetTopologySuite.Geometries.CoordinateZ { X = result.Lon, Y = result.Lat, Z = result.Alt };
        }

        private Vector3d CreateWGS84ToECEFDirectionWithCurrentHeading(double yaw, double pitch, double lat, double lon, double heading)
        {
            // Adds the camera heading to the view yaw and wraps at 360; yaw 350 with heading 20
            // gives 10. A negative sum stays negative, which the trigonometry below accepts.
            return CreateWGS84ToECEFDirection((yaw + heading) % 360, pitch, lat, lon);
        }

        private Vector3d CreateWGS84ToECEFDirection(double yaw, double pitch, double lat, double lon)
        {
            // Local direction with x east, y north and z up: yaw 0 points north, yaw 90 east, and
            // pitch 90 straight up.
            var direction = CreateDirection(yaw, pitch);
            Core.Utils.Math.Geometry.Matrix3d m = new Core.Utils.Math.Geometry.Matrix3d(
                -1 * Math.Sin(lon * Math.PI / 180.0), -1 * Math.Sin(lat * Math.PI / 180.0) * Math.Cos(lon * Math.PI / 180.0), Math.Cos(lat * Math.PI / 180.0) * Math.Cos(lon * Math.PI / 180.0),
                Math.Cos(lon * Math.PI / 180.0), -1 * Math.Sin(lat * Math.PI / 180.0) * Math.Sin(lon * Math.PI / 180.0), Math.Cos(lat * Math.PI / 180.0) * Math.Sin(lon * Math.PI / 180.0),
                0, Math.Cos(lat * Math.PI / 180.0), Math.Sin(lat * Math.PI / 180.0));

            // The matrix's columns are the east, north and up unit vectors at lat/lon in ECEF, so
            // the product turns the local direction into an ECEF direction.
            direction = m.Mult(direction).Normalize();
            return new Vector3d(direction.X, direction.Y, direction.Z);
        }

        /// <summary>
        /// Rows are x = up × direction and y = direction × x, both normalized, then the direction
        /// itself, which is not normalized. With direction UnitY and up UnitZ the rows are
        /// (-1,0,0), (0,0,1), (0,1,0).
        /// </summary>
        private Matrix4d makeRotationDir(Vector3d direction, Vector3d up)
        {
            Vector3d xaxis = Vector3d.Cross(up, direction);
            xaxis.Normalize();

            Vector3d yaxis = Vector3d.Cross(direction, xaxis);
            yaxis.Normalize();

            return new Matrix4d(xaxis.X, xaxis.Y, xaxis.Z, 0,
                              yaxis.X, yaxis.Y, yaxis.Z, 0,
                              direction.X, direction.Y, direction.Z, 0,
                              0, 0, 0, 1);
        }

        private Core.Utils.Math.Geometry.Vector3d CreateDirection(double yaw, double pitch)
        {
            return new Core.Utils.Math.Geometry.Vector3d(Math.Cos(pitch * Math.PI / 180.0) * Math.Sin(yaw * Math.PI / 180.0),
                Math.Cos(pitch * Math.PI / 180.0) * Math.Cos(yaw * Math.PI / 180.0),
                Math.Sin(pitch * Math.PI / 180.0));
        }

        /// <summary>
        /// Gives Zero when the ray is parallel to the plane or the plane lies behind the ray start.
        /// Example: start (1,1,2), direction (0,0,-1), plane through the origin with normal
        /// (0,0,1): denom -1, dist 2, hit (1,1,0).
        /// </summary>
        private Vector3d RayPlaneIntersect(Ray3d r, Plane3d p)
        {
            var denom = Vector3d.Dot(p.Normal, r.Direction);

            if (denom == 0)
            {
                return Vector3d.Zero;
            }

            var dist = Vector3d.Dot(p.Normal, p.Point - r.Point) / denom;

            if (dist < 0)
            {
                return Vector3d.Zero;
            }

            return r.Point + r.Direction * dist;
        }

        private Vector3d RayConvexPolygonIntersect(Ray3d r, Polygon3d p)
        {
            var result = RayPlaneIntersect(r, p.Plane);
            if (result == Vector3d.Zero)
            {
                return Vector3d.Zero;
            }

            // For each edge, the cross product with the vector to the hit must not point against
            // the normal, so vertices must run counter-clockwise seen from the normal side; points
            // on an edge count as inside. The loop has no last-to-first edge, which a closed ring
            // covers by repeating its first coordinate.
            for (int i = 0; i < p.Points.Length - 1; i++)
            {
                if(Vector3d.Dot(Vector3d.Cross(p.Points[i+1] - p.Points[i], result - p.Points[i]), p.Plane.Normal) < 0){
                    return Vector3d.Zero;
                }
            }
            
            return result;
        }
    }
}
