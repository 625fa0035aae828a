/*
 * Projects a layer's features onto unit vectors around the viewer's current position, draws them
 * through one renderer per geometry type, and hit-tests mouse double clicks against the screen
 * outlines those renderers report. UpdateRenderParameters reads the stored options, picks the
 * projection callback, and clips every feature against a square built from the viewer's position,
 * range and heading, caching the clipped geometry. Render then passes each cached feature (or, for
 * edit and 3D model layers, each feature within range in full) to the renderer for its geometry
 * type and collects the outlines. Option setters push colours, transparency and colouring mode
 * into each renderer's DrawingOptions. UpdateRenderParameters has to run before Render so the
 * cache matches the current position; Render rebuilds the outline list on every pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Styling;
using Core.Layers.Types;
using Core.Utils.Gis;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Math.Geometry;
using Core.Utils.OpenGL;
using Core.Utils.Recognition;
using Core.Utils.Types;
using Core.Utils.Units;
using Core.Views.Interfaces;
using Core.Views.OpenGL.LayerRenderers;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Point = System.Drawing.Point;
using Vector3d = OpenTK.Vector3d;

namespace Core.Views.OpenGL
{
	/// <summary>
	/// Renderers are keyed by the strings IGeometry.GeometryType returns, so a geometry is drawn
	/// only if its type name matches one of the five keys registered in the constructor.
	/// </summary>
	public class GLFeatureLayerRenderer : IGLFeatureLayerRenderer
	{
		/// <summary>
		/// The projection that CalculateGLPoint and CalculateYawPitch use. UpdateRenderParameters
		/// swaps it between the entries of CalculateGLPointCallbacks.
		/// </summary>
		protected GLFeatureLayerRenderer.CalculateGLPointDelegate CurrentCalculateGLPointCallback;

        /// <summary>
        /// Raw option values. Later reads cast them, so "visible-range" must hold a boxed decimal
        /// and "overrideHeight" a boxed bool. Replacing the dictionary with null makes SetOption
        /// and UpdateRenderParameters throw.
        /// </summary>
        public Dictionary<string, object> Options { get; set; }

        public void Dispose()
        {

        }
        /// <summary>
        /// The value is stored before it is applied, so a value whose cast fails in
        /// UpdateDrawingOptions stays in Options even though the exception reaches the caller.
        /// </summary>
        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;

            UpdateDrawingOptions(option, value);
        }

        /// <summary>
        /// Removes only the stored value. Colours and transparency already pushed into the
        /// renderers keep their last setting.
        /// </summary>
        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        private void UpdateDrawingOptions(string option, object value)
        {
            // Keys not listed here are only stored, for UpdateRenderParameters to read on its next
            // run. The casts require a double for transparency, a Color for the colour keys and an
            // int for the colouring mode.
            switch (option)
            {
                case "transparency-percentage":
                    UpdateDrawingOptionsTransparency((double) value);
                    break;
                case "fill-color":
                    var color = (Color)value;
                    UpdateDrawingOptionsFillColor(color);
                    break;
                // Both keys set the outline colour, so whichever was set last wins.
                case "layer-color": 
                case "line-color":
                    var lineColor = (Color)value;
                    UpdateDrawingOptionsLineColor(lineColor);
                    break;
                case "color-features-by":
                    UpdateDrawingColorBy(option, value);
                    break;
            }

            
        }

        /// <summary>
        /// Converts the int to the colouring mode and hands it to every geometry renderer. Any
        /// exception, including a value that is not a boxed int, is written to the console and
        /// swallowed, so SetOption never fails for this key.
        /// </summary>
        private void UpdateDrawingColorBy(string option, object value)
        {
            try
            {
                FeatureStyleAttributes.ColorFeaturesBy cfb = FeatureStyleAttributes.GetColorFeatureBy((int)value);

                foreach (KeyValuePair<string, GeometryTypeRenderer> renderer in _geometryTypeRenderers)
                {
                    renderer.Value.SetColorFeaturesBy(cfb);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private void UpdateDrawingOptionsLineColor(Color color)
        {
            // Renderers that have no DrawingOptions are skipped, both here and in the other update
            // loops.
            foreach (KeyValuePair<string, GeometryTypeRenderer> renderer in _geometryTypeRenderers)
            {
                var options = renderer.Value.GetDrawingOptions();

                if (options != null)
                {
                    options.LineColor = color;
                }
            }
        }

        /// <summary>
        /// Transparency is treated as an opacity fraction from 0 to 1, because it is multiplied by
        /// 255 to give the alpha byte. For example, 0.25 gives 63.75, which the byte cast truncates
        /// to 63.
        /// </summary>
        private void UpdateDrawingOptionsTransparency(double newValue)
        {
            foreach (KeyValuePair<string, GeometryTypeRenderer> renderer in _geometryTypeRenderers)
            {
                var options = renderer.Value.GetDrawingOptions();

                if (options != null)
                {
                    // Transparency is written first because the next lines and every later
                    // fill-colour update read it back to compute alpha.
                    options.Transparency = newValue;

                    var color = options.FillColor;
                    // Re-applies the alpha to the existing fill colour, so a transparency change
                    // shows without a new fill colour being supplied.
                    options.FillColor = Color.FromArgb((byte)(255 * options.Transparency), color.R, color.G, color.B);
                }
            }
        }

        /// <summary>
        /// The alpha of the incoming colour is discarded. Only its RGB is kept, and alpha always
        /// comes from the renderer's current Transparency.
        /// </summary>
        public void UpdateDrawingOptionsFillColor(Color color)
        {
            foreach (KeyValuePair<string, GeometryTypeRenderer> renderer in _geometryTypeRenderers)
            {
                var options = renderer.Value.GetDrawingOptions();

                if (options != null)
                {
                    options.FillColor = Color.FromArgb((byte)(255 * options.Transparency), color.R, color.G, color.B);
                }
            }
        }

        /// <summary>
        /// An unregistered geometry type is silently ignored, so options for it are dropped.
        /// </summary>
        public void SetDrawingOptions(string geomType, DrawingOptions options)
        {
            if (_geometryTypeRenderers.ContainsKey(geomType))
            {
                _geometryTypeRenderers[geomType].SetDrawingOptions(options);
            }
        }

        /// <summary>
        /// Returns null for a geometry type that has no registered renderer.
        /// </summary>
        public DrawingOptions GetDrawingOptions(string geomType)
        {
            if (_geometryTypeRenderers.ContainsKey(geomType))
            {
                return _geometryTypeRenderers[geomType].GetDrawingOptions();
            }
            return null;
        }

        /// <summary>
        /// Holds the two projections by name. The constructor adds "default" and "overrideHeight",
        /// and UpdateRenderParameters looks them up by those exact keys.
        /// </summary>
        private Dictionary<string, GLFeatureLayerRenderer.CalculateGLPointDelegate> CalculateGLPointCallbacks = new Dictionary<string, GLFeatureLayerRenderer.CalculateGLPointDelegate>();
        protected Dictionary<string, GeometryTypeRenderer> _geometryTypeRenderers = new Dictionary<string, GeometryTypeRenderer>();
		protected Dictionary<Type, DrawingOptions> _drawingOptions = new Dictionary<Type, DrawingOptions>();

		/// <summary>
		/// Features whose clipped geometry was non-null on the last UpdateRenderParameters run, in
		/// collection order.
		/// </summary>
		protected List<NetTopologySuite.Features.Feature> _featuresToRender = new List<Feature>();
		/// <summary>
		/// Clipped geometry for each cached feature. Render draws this instead of the feature's own
		/// geometry.
		/// </summary>
		protected Dictionary<NetTopologySuite.Features.Feature, IGeometry> _featureGeometryMap = new Dictionary<Feature, IGeometry>();
		/// <summary>
		/// Viewing range, in the distance units of Calculations.GetDistance. It limits both the
		/// clip square and the centroid check in RenderAnnotationFeature, and starts at 100.
		/// </summary>
		public double MaxVisibleDistance { get; set; }

		/// <summary>
		/// The renderers must be registered before the SetDrawingOptions calls below, because
		/// SetDrawingOptions ignores unknown keys. Visible is not set here, so it stays false and
		/// nothing is drawn until a caller enables it.
		/// </summary>
		public GLFeatureLayerRenderer(GLFeatureLayerRendererParameters parameters)
		{
		    _toolsManager = parameters.ToolsManager;

			_selectionManager = parameters.SelectionManager;
			_cursorManager = parameters.CursorManager;
			ScreenToWorldTransformation = parameters.Transformation;
			PositionProvider = parameters.PositionProvider;
			CalculateGLPointCallbacks.Add("default", CalculateGLPointDefault);
            CalculateGLPointCallbacks.Add("overrideHeight", CalculateGLPointOverrideHeight);
			CurrentCalculateGLPointCallback = CalculateGLPointCallbacks["default"];
		    Options = new Dictionary<string, object>();
            _geometryTypeRenderers["Point"] = new DefaultPointGeometryRenderer();
            _geometryTypeRenderers["LineString"] = new DefaulteLineGeometryRenderer();
            _geometryTypeRenderers["Polygon"] = new StencilBufferPolygonGeometryRenderer();
            _geometryTypeRenderers["MultiPolygon"] = new DefaultMultiPolygonGeometryRenderer();
            _geometryTypeRenderers["MultiLineString"] = new DefaultMultiLineStringRenderer();
            Layer = parameters.Layer;
            MaxVisibleDistance = 100;

			SetDrawingOptions("LineString", new DrawingOptions
			                                {
			                                   LineColor = Color.LightGreen,
			                                   LineWidth = 2,
			                                   ShowText = true,
			                                   TextColor = Color.White
			                                });

			SetDrawingOptions("MultiLineString", new DrawingOptions
			{
				LineColor = Color.LightGreen,
				LineWidth = 2,
				ShowText = true,
				TextColor = Color.White
			});

			SetDrawingOptions("Polygon", new DrawingOptions
			                             {
			                                 LineColor = Color.Yellow,
			                                 LineWidth = 1,
			                                 FillColor = Color.FromArgb(64, Color.LightGreen),			                                 
			                                 ShowText = true,
			                                 TextColor = Color.White
			                             });

            SetDrawingOptions("MultiPolygon", new DrawingOptions
            {
                LineColor = Color.Yellow,
                LineWidth = 1,
                FillColor = Color.FromArgb(64, Color.LightGreen),
                ShowText = true,
                TextColor = Color.White
            });

            SetDrawingOptions("Point", new DrawingOptions
			                           {
			                               LineColor = Color.Yellow,
			                               LineWidth = 1,
			                               FillColor = Color.FromArgb(64, Color.LightGreen),
			                               ShowText = true,
			                               TextColor = Color.White
			                           });
		}

        /// <summary>
        /// Rebuilds the render cache from the current position and options. Without a layer it
        /// returns before clearing, so any earlier cache is kept.
        /// </summary>
        public virtual void UpdateRenderParameters()
        {
            if (Layer == null)
            {
                return;
            }

            _featuresToRender.Clear();
            _featureGeometryMap.Clear();

            if (Options.ContainsKey("visible-range"))
            {
                // The double cast goes through decimal, so a value boxed as a double throws
                // InvalidCastException here.
                MaxVisibleDistance = (double)(decimal)Options["visible-range"];
            }

            // A missing "overrideHeight" key or a false value both fall back to the default
            // projection.
            if (Options.ContainsKey("overrideHeight") && (bool)Options["overrideHeight"])
            {
                CurrentCalculateGLPointCallback = CalculateGLPointCallbacks["overrideHeight"];
            }
            else
            {
                CurrentCalculateGLPointCallback = CalculateGLPointCallbacks["default"];
            }

            var clipPolygon = GeometryClipper.CreateSquaredClipPolygon(CurrentLat, CurrentLon, MaxVisibleDistance, CurrentHeading);

            foreach (var feature in Layer.FeatureCollection.Features)
            {
                // A null result means the feature lies outside the square, and the feature is left
                // out of this pass.
                var clippedGeometry = GeometryClipper.Clip(feature.Geometry, clipPolygon);
                if (clippedGeometry != null)
                {
                    _featuresToRender.Add(feature);
                    _featureGeometryMap[feature] = clippedGeometry;
                }
            }
        }

	    /// <summary>
	    /// Each position property reads the provider again, so values read one after another can
	    /// come from different positions if the provider changes in between.
	    /// </summary>
	    public double CurrentLon
	    {
	        get { return PositionProvider.CurrentPosition.CurrentLon; }
	    }

	    public double CurrentLat
	    {
	        get { return PositionProvider.CurrentPosition.CurrentLat; }
	    }

	    public double CurrentHeading
	    {
	        get { return PositionProvider.CurrentPosition.CurrentHeading; }
	    }

	    public double CurrentAlt
	    {
	        get { return PositionProvider.CurrentPosition.CurrentAlt; }
	    }

	    public double CameraHeight
	    {
	        get { return PositionProvider.CurrentPosition.CameraHeight; }
	    }

	    public virtual void Render()
        {
            // Visible starts false, so Render does nothing until Visible is set.
            if (Layer == null || !Visible)
            {
                return;
            }
			
            // A fresh list on every pass means hit testing only ever sees the outlines from the
            // latest Render.
            _featureScreenCoordinates = new List<Pair<List<Point>, NetTopologySuite.Features.Feature>>();

            // Materialised once so the Contains check for each feature does not re-run the
            // selection query.
            var selectedFeatures = _selectionManager.GetSelectedFeaturesForLayer(Layer).ToList();

		    if (Layer is IEditLayer)
		    {
                // Edit layers skip the clip cache: every feature is drawn with its full geometry,
                // and RenderAnnotationFeature applies only a centroid-distance check.
                Layer.FeatureCollection.Features.ForEach(f => RenderAnnotationFeature(f, f.Geometry, selectedFeatures.Contains(f)));

		    }
		    else
		    {
                _featuresToRender.ForEach(f => RenderFeature(f, _featureGeometryMap[f], selectedFeatures.Contains(f)));
		    }

            // Model3DLayer features also go through RenderAnnotationFeature with their unclipped
            // geometry, after the pass above.
            if (Layer is Model3DLayer)
            {
                Layer.FeatureCollection.Features.ForEach(f => RenderAnnotationFeature(f, f.Geometry, selectedFeatures.Contains(f)));

            }

			// Drops entries that have no outline, so GetFeaturesUnderPoint only tests shapes that
			// were actually reported.
			_featureScreenCoordinates.RemoveAll(sc => sc.first == null);
		}

		

		/// <summary>
		/// Draws only when the distance from the viewer to the geometry's centroid is below
		/// MaxVisibleDistance, or when both centroid coordinates are NaN. Double.Equals treats NaN
		/// as equal to NaN, unlike ==. Because &amp;&amp; binds tighter than ||, the NaN case
		/// stands alone. Exceptions are logged per feature, so one bad feature does not stop the
		/// rest.
		/// </summary>
		protected void RenderAnnotationFeature(Feature f, IGeometry g, bool selected)
		{
            if (f != null && g != null)
            {
                try
                {
                    var dist = Calculations.GetDistance(g.Centroid.Y, g.Centroid.X, CurrentLat, CurrentLon);
                    if (dist < MaxVisibleDistance || Double.NaN.Equals(g.Centroid.Y) && Double.NaN.Equals(g.Centroid.X))
                    {
                        RenderFeature(f, g, selected);
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
		}

        /// <summary>
        /// The renderer is chosen by the drawn geometry g, not by f.Geometry, so clipping that
        /// turns a Polygon into a MultiPolygon changes which renderer is used. Geometry types with
        /// no registered renderer draw nothing and add no outlines.
        /// </summary>
        protected void RenderFeature(Feature f, IGeometry g, bool selected)
		{
            if (f == null || f.Geometry == null || g == null)
            {
                return;
            }

            
            if (_geometryTypeRenderers.ContainsKey(g.GeometryType))
		    {
                var label = GetLabelForFeature(f);
                // Passing this lets the geometry renderer call back into CalculateGLPoint for
                // projection.
                _geometryTypeRenderers[g.GeometryType].Render(g, f.Attributes, this, label, selected);
            

			    // screenCoordinates is read right after Render, so it holds the outlines from this
			    // call. Each non-null outline becomes one entry paired with the feature.
			    if (_geometryTypeRenderers[g.GeometryType].screenCoordinates != null)
			    {
			        var screenCoordinates = _geometryTypeRenderers[g.GeometryType].screenCoordinates;
			    
                    foreach (var coords in screenCoordinates)
			        {
			            if (coords != null)
			            {
			                var screenCoords = new Pair<List<Point>, Feature>();
			                screenCoords.first = coords;
			                screenCoords.second = f;
			                _featureScreenCoordinates.Add(screenCoords);
			            }
			        }
			    }
		    }
		}

        /// <summary>
        /// Returns null when the layer is not an ILabelingLayer or has no FeatureLabeler.
        /// </summary>
        protected virtual string GetLabelForFeature(Feature feature)
        {
            var l = Layer as ILabelingLayer;
            
            if (l != null && l.FeatureLabeler != null)
            {
                return l.FeatureLabeler.GetLabelForFeature(feature);
            }

            return null;
        }

	    /// <summary>
	    /// Builds a unit vector: Y rises with pitch, and yaw turns from +X toward +Z in the
	    /// horizontal plane. For example, yaw 0 and pitch 0 give (1,0,0), and yaw π/2 with pitch 0
	    /// gives (0,0,1).
	    /// </summary>
	    public Vector3d CalculatePointFromAngles(double localGLYawRad, double localGLPitchRad)
	    {
	        var localPoint = new Vector3d();

	        localPoint.Y = Math.Sin(localGLPitchRad); //pitch
	        localPoint.X = Math.Cos(localGLPitchRad) * Math.Cos(localGLYawRad); //yaw
	        localPoint.Z = Math.Cos(localGLPitchRad) * Math.Sin(localGLYawRad); // yaw

	        return localPoint;
	    }

	    public Vector3d CalculateGLPoint(Coordinate p)
		{
            return CurrentCalculateGLPointCallback(p.X, p.Y, p.Z);
		}

        /// <summary>
        /// Yaw is the azimuth to the target relative to the heading, shifted by 90°. With heading 0
        /// and azimuth 0 it is ToRad(90) = π/2, so a target straight ahead lands on +Z. Pitch is
        /// negative below the horizon: with CurrentAlt 10, z 0 and distance 10 it is −atan2(10,10)
        /// = −π/4. When z is NaN, CameraHeight is used as the drop instead, so the point is placed
        /// on the ground.
        /// </summary>
        public Vector3d CalculateGLPointDefault(double x, double y, double z)
        {
            GisPoint origin = new GisPoint { Lat = CurrentLat, Lon = CurrentLon };
            GisPoint destination = new GisPoint { Lat = y, Lon = x };

            double distance = Calculations.GetDistance(origin, destination);

            ////Calculate azimuth
            double azimuth = Calculations.GetAzimuth(origin, destination);

            ////Calculate pitch
            double localGLPitchRad = (double.IsNaN(z)) ? -Math.Atan2(CameraHeight, distance) : -Math.Atan2((CurrentAlt - z), distance);
            ////Calculate yaw
            double localGLYawRad = ToRad(90 - CurrentHeading + azimuth);

            
            var localPoint = CalculatePointFromAngles(localGLYawRad, localGLPitchRad);

            return localPoint;
            
        }

        /// <summary>
        /// Ignores z entirely, so every point is pitched down as if it lay CameraHeight below the
        /// camera.
        /// </summary>
        public Vector3d CalculateGLPointOverrideHeight(double x, double y, double z)
        {
            GisPoint origin = new GisPoint { Lat = CurrentLat, Lon = CurrentLon };
            GisPoint destination = new GisPoint { Lat = y, Lon = x };

            double distance = Calculations.GetDistance(origin, destination);

            ////Calculate azimuth
            double azimuth = Calculations.GetAzimuth(origin, destination);

            ////Calculate pitch

            double localGLPitchRad = -Math.Atan2(CameraHeight, distance) ;
            ////Calculate yaw
            double localGLYawRad = ToRad(90 - CurrentHeading + azimuth);


            var localPoint = CalculatePointFromAngles(localGLYawRad, localGLPitchRad);

            return localPoint;

        }

		/// <summary>
		/// Returns one projected vector per coordinate, in input order.
		/// </summary>
		public List<Vector3d> CalculateGLPoint(Coordinate[] points)
		{
			List<Vector3d> gcPoints = new List<Vector3d>();

			foreach (var point in points)
			{
				gcPoints.Add(CalculateGLPoint(point));
			}

			return gcPoints;
		}


		private static double ToRad(double d)
		{
			const double pi = Math.PI;
			return pi*d/180.0;
		}

		private static double ToDeg(double r)
		{
			const double pi = Math.PI;
			return 180.0*r/pi;
		}

		/// <summary>
		/// A null layer makes both UpdateRenderParameters and Render return without doing anything.
		/// </summary>
		public ILayer Layer { get; set; }
		public bool Visible { get; set; }
		public bool Interactive { get; set; }


		/// <summary>
		/// Used by GetLatLon to turn view angles back into world coordinates.
		/// </summary>
		public ObneNex.Interfaces.IScreenToWorldTransformation ScreenToWorldTransformation
		{
			get
			{
				return _screenToWorldTransformation;
			}
			set
			{
				_screenToWorldTransformation = value;
			}
		}

	    public event FeatureClickedDelegate FeatureClicked;
		public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

		private ObneNex.Interfaces.IScreenToWorldTransformation _screenToWorldTransformation;
		protected Control _ctrl;
		/// <summary>
		/// Null until the first Render, which makes double clicks and GetFeaturesUnderPoint find
		/// nothing.
		/// </summary>
		protected List<Pair<List<Point>, NetTopologySuite.Features.Feature>> _featureScreenCoordinates;
		protected readonly IFeatureSelectionManager _selectionManager;
		protected readonly ICursorManager _cursorManager;
	    private readonly IToolsManager _toolsManager;
	    protected IPositionProvider PositionProvider { get; private set; }

		internal double GetDistance(ICoordinate p)
		{
			var gpThis = new GisPoint {Lat = CurrentLat, Lon = CurrentLon};
			var gp = new GisPoint {Lat = p.Y, Lon = p.X};

			return Calculations.GetDistance(gpThis, gp);
		}

		/// <summary>
		/// Inverts CalculatePointFromAngles. asin(Y) recovers the pitch, and because atan2(X,Z) =
		/// π/2 − yaw when cos(pitch) &gt; 0, the first value recovers the yaw. For example, a yaw
		/// of π/2 gives X = 0, Z &gt; 0, atan2 = 0, so first = π/2.
		/// </summary>
		internal Pair<double, double> CalculateYawPitch(IPoint iPoint)
		{
			var gcPoint = CurrentCalculateGLPointCallback(iPoint.X, iPoint.Y, iPoint.Z);

			var angles = new Pair<double, double>();
            angles.second = Math.Asin(gcPoint.Y);
            angles.first = Math.PI/2 - Math.Atan2(gcPoint.X, gcPoint.Z);

			return angles;
		}

		/// <summary>
		/// Each call subscribes the handlers again, so calling it twice on the same control
		/// attaches them twice. Of these handlers, only the double-click one raises an event.
		/// </summary>
		public virtual void SetInteractionControl(Control ctrl)
		{
			_ctrl = ctrl;

            _ctrl.MouseDown += _ctrl_MouseDown;
            _ctrl.MouseUp += _ctrl_MouseUp;
            _ctrl.KeyDown += _ctrl_KeyDown;
            _ctrl.MouseClick += _ctrl_MouseClick;
            _ctrl.MouseLeave += _ctrl_MouseLeave;
            _ctrl.MouseDoubleClick += _ctrl_MouseDoubleClick;
        }

        void _ctrl_MouseLeave(object sender, EventArgs e)
        {
            if (!Interactive)
				return;
        }

        void _ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (!Interactive)
                return;
        }

        void _ctrl_MouseUp(object sender, MouseEventArgs e)
        {
            if (!Interactive)
				return;
        }

        protected delegate Vector3d CalculateGLPointDelegate(double x, double y, double z);

        private double GetHeight(double pitch, ICoordinate baseLocation)
        {
            var distance = Calculations.GetDistance(CurrentLat, CurrentLon, baseLocation.Y, baseLocation.X);

            var alt = baseLocation.Z + CameraHeight + Math.Tan(Math.PI*pitch/180)*distance;

            return alt;
        }

        void _ctrl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Ignored when not interactive, before the first Render, or when nothing is
            // subscribed. The event is raised only if at least one feature was hit.
            if (!Interactive || _featureScreenCoordinates == null || FeatureDoubleClicked == null)
                return;

            var features = GetFeaturesUnderPoint(e.Location);

            if (features.Count > 0)
            {
                FeatureDoubleClicked(this, features, e);
            }
        }

        void _ctrl_MouseClick(object sender, MouseEventArgs e)
        {
        }

        void _ctrl_MouseDown(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Results follow the order in which outlines were captured during Render.
        /// </summary>
        public List<NetTopologySuite.Features.Feature> GetFeaturesUnderPoint(Point point)
        {
            List<NetTopologySuite.Features.Feature> result = new List<NetTopologySuite.Features.Feature>();

            if (_featureScreenCoordinates != null)
            {
                foreach (var featureScreenCoordinate in _featureScreenCoordinates)
                {
                    // Hit-testing uses the outlines captured during the most recent Render, so
                    // results match what was last drawn rather than the current feature set. A
                    // point inside several outlines yields every matching feature, each once (a
                    // point feature has the outlines of its icon and of its marker).
                    if (PointInPolygon(point, featureScreenCoordinate.first) && !result.Contains(featureScreenCoordinate.second))
                    {
                        result.Add(featureScreenCoordinate.second);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Cross product of p0→p1 and p0→p2. It is positive when p2 lies left of the directed edge,
        /// negative when right, and zero when collinear. For example, p0(0,0), p1(0,10), p2(−5,5)
        /// gives 0·5 − (−5)·10 = 50.
        /// </summary>
        private static int isLeft(Point p0, Point p1, Point p2)
        {
            return ((p1.X - p0.X) * (p2.Y - p0.Y) - (p2.X - p0.X) * (p1.Y - p0.Y));
        }

        // winding number test for a point in a polygon
        // winding numbers: http://geomalgorithms.com/a03-_inclusion.html
        private static bool PointInPolygon(Point p, List<Point> poly)
        {
            // Loop through all edges of the polygon
            // if there is an intersection on our ray then we increment a counter (wn)
            // if ray intersection is at the bottom-end vertex we count it only if the line is going up
            // if ray intersection is at the upper-end vertex we count it only if the line is going down
            
            // for: convex, concave polys
            // not for: non-simple, self-intersecting, polygons with loops, multi-polygons

            if (poly.Count < 3)
            {
                return false; // there is no polygon.
            }

            int wn = 0;

            for (int i = 0; i < poly.Count; i++)
            {
                var v1 = poly[i];
                var v1new = new Point(v1.X, poly[i].Y);
                // The modulo wraps the last vertex back to the first, closing the outline. A list
                // that already repeats its first point only adds a zero-length edge, which never
                // counts as a crossing.
                var v2 = poly[(i + 1)%poly.Count];
                var v2new = new Point(v2.X, poly[(i + 1)%poly.Count].Y);

                if (v1new.Y <= p.Y) // start y <= p.y
                {
                    if (v2new.Y > p.Y) // an upward crossing
                    {
                        if (isLeft(v1new, v2new, p) > 0)
                        {
                            // p left of edge
                            wn++; // have a valid up intersect
                        }
                    }
                }
                else
                {
                    // start y > p.y (no test needed)
                    if (v2new.Y <= p.Y) // a downward crossing
                    {
                        if (isLeft(v1new, v2new, p) < 0)
                        {
                            // p right of edge
                            wn--; // have a valid down intersect
                        }
                    }
                }
            }
            // A non-zero winding number means the point is inside. Points exactly on an edge may
            // fall either way.
            return wn != 0;
        }

        protected GisPoint GetLatLonFromScreenXY(int x, int y)
        {
            return GetLatLonFromScreenXY(x, y, 0);
        }

        /// <summary>
        /// Returns null when the control cannot turn screen positions into angles, or when it
        /// returns no angles for this position.
        /// </summary>
        protected GisPoint GetLatLonFromScreenXY(int x, int y, double height)
        {
            var canProvideYawPitch = _ctrl as ICanProvideYawPitch;
            if (canProvideYawPitch == null)
            {
                return null;
            }
            
            var angles = canProvideYawPitch.GetYawPitchFromScreenXY(x, y);
            if (angles == null)
            {
                return null;
            }
            
            return GetLatLon(angles.first, angles.second, height);
        }


        protected GisPoint GetLatLon(double yaw, double pitch)
        {
            return GetLatLon(yaw, pitch, 0);
        }

        /// <summary>
        /// Requires ScreenToWorldTransformation to be set. The constructor takes it from the
        /// parameters.
        /// </summary>
        protected GisPoint GetLatLon(double yaw, double pitch, double height)
        {
            var coords = ScreenToWorldTransformation.YawPitchToWorld(GetCurrentPosition(), yaw, pitch, height);
            
            return ToGisPoint(coords);
        }

        /// <summary>
        /// A null world coordinate gives a null point. Otherwise Z becomes Alt, and the
        /// coordinate's Tag is carried over.
        /// </summary>
        private static GisPoint ToGisPoint(WorldCoordinate coordinate)
        {
            if (coordinate != null)
            {
                var p = new GisPoint()
                        {
                            Alt = coordinate.Coordinate.Z,
                            Lat = coordinate.Coordinate.Y,
                            Lon = coordinate.Coordinate.X,
                            Tag = coordinate.Tag
                        };

                return p;
            }
            return null;
        }

        /// <summary>
        /// Takes a snapshot of the provider's position for the transformation. Each property
        /// re-reads the provider.
        /// </summary>
        private IPosition GetCurrentPosition()
        {
            return new Position()
            {
                CameraHeight = CameraHeight, 
                CurrentAlt = CurrentAlt,
                CurrentHeading = CurrentHeading,
                CurrentLat = CurrentLat,
                CurrentLon = CurrentLon
            };
        }

        /// <summary>
        /// True when every coordinate shares the first one's X and Y, which is a purely vertical
        /// line. A single coordinate returns true, and empty or null coordinates return false.
        /// </summary>
        public bool IsHeightLine(IGeometry g)
        {
            if (g.Coordinates == null || g.Coordinates.Length < 1)
                return false;

            var start = g.Coordinates[0];

            for (int index = 1; index < g.Coordinates.Length; index++)
            {
                if (g.Coordinates[index].X != start.X || g.Coordinates[index].Y != start.Y)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares each coordinate with the one before it. The result is true if any such pair
        /// shares X or shares Y and differs in Z. For example, (0,0,0) to (0,5,2) shares X and has
        /// a different Z, so it is true; (0,0,0) to (3,4,1) shares neither, so it adds nothing.
        /// </summary>
        public bool IsMixedLine(IGeometry g)
        {
            bool result = false;
            if (g.Coordinates == null || g.Coordinates.Length < 1)
                return result;

            var start = g.Coordinates[0];

            for (int index = 1; index < g.Coordinates.Length; index++)
            {
                if (g.Coordinates[index].X == start.X || g.Coordinates[index].Y == start.Y)
                {
                    if (g.Coordinates[index].Z != start.Z)
                        result = true;
                }
                start = g.Coordinates[index];
            }

            return result;
        }

        public bool ContainsHeightData(IGeometry g)
        {
            // NaN and negative Z both fail the test, so coordinates without a height count as
            // having no height data.
            return g.Coordinates.Any(c => c.Z > 0);
        }

        
    }
}
