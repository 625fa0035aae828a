/*
 * Shows a textured marker on the surface point under the mouse and, on request, a translucent
 * measuring cone with a text readout of its size. Mouse moves turn the screen position into a
 * latitude/longitude, replace the layer's features with a single point there, keep the plane
 * orientation carried in the result's Tag, and raise CursorPositionChanged. Render later reads
 * that one point back from the layer, so the feature collection is the state shared between the
 * mouse handler and drawing. Ctrl or Alt with the mouse wheel resizes the cone, and each change
 * invalidates the layer so it is redrawn.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using static Core.Utils.Gis.Calculations;
using Core.Utils.Interfaces;
using Core.Utils.OpenGL;
using Core.Utils.Units;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite;
using NetTopologySuite.Geometries;

using OpenTK;
using OpenTK.Graphics.OpenGL;
using GeoAPI.Geometries;
using Point = NetTopologySuite.Geometries.Point;
using Glu = OpenTK.Graphics.Glu;
using QuadricNormal = OpenTK.Graphics.QuadricNormal;

namespace Core.Views.OpenGL.LayerRenderers
{
	public class CursorLayerRenderer : GLFeatureLayerRenderer, IHaveCurrentLatLon
	{
        private Core.Utils.OpenGL.Texture _cursorTexture;
		/// <summary>
		/// Texture corners, paired by index with the four quad corners built in Render.
		/// </summary>
		private PointF[] _stCoordinates;
		/// <summary>
		/// Orientation of the marker plane, taken from the last hit's Tag; identity when the hit
		/// carried none.
		/// </summary>
		private Matrix4d _planeRotate = Matrix4d.Identity;

		/// <summary>
		/// GLU quadric for the cone, created on first use in Render and then reused.
		/// </summary>
		private IntPtr _gluQuadric = IntPtr.Zero;
		//Cone
		private double _coneHeight;
        /// <summary>
        /// _coneRadius is the size the user sets; the top and bottom radii are what is actually
        /// drawn, derived from it in the wheel handler.
        /// </summary>
        private double _coneRadius = 0.025;
		private double _coneTopRadius = 0.025;
        private double _coneBottomRadius = 0.025;

        private IUnitDisplay _display;

		private const double MAXCONEHEIGHT = 12.0; 

        private const double MINCONEHEIGHT = 0;
		private const double MAXCONERADIUS = 4.0;
		private const double MINCONERADIUS = 0.025;

        public event CursorPositionChangedDelegate CursorPositionChanged;
	
		public CursorLayerRenderer(GLFeatureLayerRendererParameters parameters)
			: base(parameters)
		{
			_display = UnitDisplayProvider.Default();
			_stCoordinates = new PointF[4];
			_stCoordinates[0] = new PointF(0, 0);
			_stCoordinates[1] = new PointF(0, 1);
			_stCoordinates[2] = new PointF(1, 1);
			_stCoordinates[3] = new PointF(1, 0);
		}

		public override void UpdateRenderParameters()
		{
			
		}

        /// <summary>
        /// Attaches the mouse handlers to the given control; each call adds another set of
        /// subscriptions.
        /// </summary>
        public override void SetInteractionControl(Control ctrl)
        {
            _ctrl = ctrl;
			_ctrl.MouseMove += new MouseEventHandler(_ctrl_MouseMove);
			_ctrl.CursorChanged += new System.EventHandler(_ctrl_CursorChanged);
			_ctrl.MouseWheel += new MouseEventHandler(_ctrl_MouseWheel);
        }

		void _ctrl_MouseWheel(object sender, MouseEventArgs e)
		{
			if ((Control.ModifierKeys & Keys.Control) > 0)
			{
				// The wheel delta is scaled by 1/2400, so a standard 120-unit notch changes the
				// height by 0.05, clamped to 0..12; Ctrl is tested first, so Ctrl+Alt changes the
				// height only.
				_coneHeight = Math.Max(MINCONEHEIGHT, Math.Min(_coneHeight + e.Delta / (double)(120 * 20), MAXCONEHEIGHT));
				Layer.Invalidate();
			}
			else
			if ((Control.ModifierKeys & Keys.Alt) > 0)
			{
				_coneRadius = Math.Max(MINCONERADIUS, Math.Min(_coneRadius + e.Delta / (double)(120 * 20), MAXCONERADIUS));
				// At the minimum radius the shape is a thin cylinder with equal ends; above it the
				// bottom end goes to zero and the top takes the radius, giving a cone that widens
				// upward from the point.
				if (_coneRadius == MINCONERADIUS)
				{
					_coneTopRadius = MINCONERADIUS;
					_coneBottomRadius = MINCONERADIUS;
				}
				else
				{
					_coneTopRadius = _coneRadius;
					_coneBottomRadius = 0;
				}
				Layer.Invalidate();
			}
		}

		void _ctrl_CursorChanged(object sender, EventArgs e)
		{
		}

		void _ctrl_MouseMove(object sender, MouseEventArgs e)
		{
            if (!Visible)
            {
                return;
            }
			
			var latlon = GetLatLonFromScreenXY(e.X, e.Y);

			// Features are cleared even when the pointer hits nothing, so the marker disappears
			// off the surface; the event below is raised only for a hit.
			Layer.FeatureCollection.Features.Clear();

			if (latlon != null)
			{
				var geometry = new Point(latlon.Lon, latlon.Lat, latlon.Alt);
				var feature = new Feature(geometry, null);

				Layer.FeatureCollection.Features.Add(feature);
				// Tag must hold a Matrix4d when set; any other type makes this cast throw.
				_planeRotate = latlon.Tag != null ? (Matrix4d)(latlon.Tag) : Matrix4d.Identity;
			}
			Layer.Invalidate();

            if (null != CursorPositionChanged && latlon != null)
            {
                CursorPositionChanged(this, latlon.Lat,latlon.Lon);
            }
		}

		public override void Render()
		{
			if (!Visible)
			{
				return;
			}

            if (Layer.FeatureCollection.Features.Count == 0)
            {
                return;
            }

            // Only the first feature is drawn, and its geometry must be a Point.
            var f = Layer.FeatureCollection.Features.FirstOrDefault();
            Point point = (Point)f.Geometry;

		    var origin = new GisPoint {Lat = point.Y, Lon = point.X, Alt = point.Z};

			if (_cursorTexture == null)
			{
				_cursorTexture = CreateCursorTexture();
			}

			double dist = Math.Sqrt(2.0) / 2.0;
		    var p = new Vector3d[4];

			for (int i = 0; i < 4; ++i)
			{
				var l = GetLocation(origin, 45 + (i*90), dist);
				p[i] = CalculateGLPointDefault(l.Lon, l.Lat, origin.Alt);
			}

			var camera = new GisPoint {Lat = CurrentLat, Lon = CurrentLon, Alt = CurrentAlt};

			// The marker is a unit square on the XZ plane centred on the origin, turned by the
			// stored plane rotation; under identity, corner (-0.5, 0, -0.5) stays where it is.
			p[0] = Vector4d.Transform(new Vector4d(-0.5, 0, -0.5, 1), _planeRotate).Xyz;
			p[1] = Vector4d.Transform(new Vector4d(0.5, 0, -0.5, 1), _planeRotate).Xyz;
			p[2] = Vector4d.Transform(new Vector4d(0.5, 0, 0.5, 1), _planeRotate).Xyz;
			p[3] = Vector4d.Transform(new Vector4d(-0.5, 0, 0.5, 1), _planeRotate).Xyz;

			double d = Calculations.GetDistance(origin.Lat, origin.Lon, CurrentLat, CurrentLon);
			
            GL.Enable(EnableCap.Blend);
			GL.Enable(EnableCap.Texture2D);

            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			GL.ActiveTexture(TextureUnit.Texture0);
			GL.BindTexture(TextureTarget.Texture2D, _cursorTexture.TextureID);
            GL.Color4(255,255,255,255);
			
			// The tint depends on the ground distance between the camera and the point.
			Color col = ColorMap.GetColorForDistance(d);
			GL.PushMatrix();
			// Rotating by heading minus azimuth minus 180 and then translating by distance d
			// places the marker at the point relative to the camera, raised by the altitude
			// difference.
			GL.Rotate(CurrentHeading-GetAzimuth(origin, camera)-180, Vector3d.UnitY);
			GL.Translate(0, origin.Alt - CurrentAlt, d);
			GL.Begin(BeginMode.Quads);
			GL.Color3(col);
			for (int i = 0; i < 4; ++i)
			{
				GL.TexCoord2(_stCoordinates[i].X, _stCoordinates[i].Y);
				GL.Vertex3(p[i].X, p[i].Y, p[i].Z);
			}
			GL.End();
			GL.BindTexture(TextureTarget.Texture2D, 0);
			GL.PopMatrix();

			// Cone
			
			if (_coneHeight > 0 || _coneRadius > MINCONERADIUS)
			{
				// The cone is placed the same way as the marker, by azimuth and distance from the
				// camera, but with its base at -CameraHeight.
				double distBase = Calculations.GetDistance(origin, camera);
				double azimuthBase = GetAzimuth(origin, camera);

				// The quadric is created once, with smooth normals and no texture coordinates.
				if (_gluQuadric == IntPtr.Zero)
				{
					_gluQuadric = Glu.NewQuadric();
					Glu.QuadricNormal(_gluQuadric, QuadricNormal.Smooth);
                    Glu.QuadricTexture(_gluQuadric, false);
                }
				
                GL.PushMatrix();
                GL.Rotate(CurrentHeading - azimuthBase - 180, Vector3d.UnitY);
				GL.Translate(0, -CameraHeight, distBase);
				// GLU builds the cylinder along +Z; rotating -90 degrees about X points it up
				// along +Y, so its bottom radius sits at the translated base.
				GL.Rotate(-90, Vector3d.UnitX);
				// Alpha 127 makes the cone about half transparent over the scene.
				GL.Color4(col.R, col.G, col.B, ((byte)127));
				Glu.Cylinder(_gluQuadric, _coneBottomRadius, _coneTopRadius, _coneHeight, 32, 32);
				GL.PopMatrix();

                //Text
				Vector3d textBasePosition = CalculateGLPointOverrideHeight(origin.Lon, origin.Lat, CurrentAlt + 0.01);
				textBasePosition.Y += 0.05;
                string text = "";

				if (_coneHeight > 0)
				{
					double displayedHeight = _display.Transform(_coneHeight);
					text += "Height  : "+displayedHeight.ToString("F2") + _display.SISymbol;

					if (_coneRadius > MINCONERADIUS)
					{
						// Half-angle at the apex in degrees, rounded: radius 0.5 and height 2 give
						// atan2(0.5, 2) ≈ 14.04, shown as 14°. This newline is the only line
						// break, so the radius figures start a second line only when the height is
						// also shown.
						double angle = Math.Round(Math.Atan2(_coneRadius, _coneHeight) * 180.0 / Math.PI);
						text += "\t Angle : "+angle.ToString("F0") + "°\n";
					}
				}
				if (_coneRadius > MINCONERADIUS)
				{
					double displayedRadius = _display.Transform(_coneRadius);
					double displayedDiameter = _display.Transform(2.0 * _coneRadius);
					// Cone volume πr²h/3 from the converted radius and height, shown with a cubed
					// unit symbol.
					double displayedVolume = Math.PI * displayedRadius * displayedRadius * _display.Transform(_coneHeight) / 3.0;
                    string r = displayedRadius.ToString("F2") + _display.SISymbol;
					string d2 = displayedDiameter.ToString("F2") + _display.SISymbol;
					string v = displayedVolume.ToString("F2") + _display.SISymbol + "³";

					text += "Radius : "+r+"\t Diameter : " + d2+"\t Volume : " + v;
				}
				
                OpenGLUtils.RenderText(text, textBasePosition, Color.White);
			}
		}

		/// <summary>
		/// Loads the embedded cursor image, uploads it into a new texture, then disposes the bitmap
		/// and the stream; only the texture is kept.
		/// </summary>
		private static Core.Utils.OpenGL.Texture CreateCursorTexture()
		{
			Assembly myAssembly = Assembly.GetExecutingAssembly();

			Stream myStream = myAssembly.GetManifestResourceStream("Core.Views.OpenGL.LayerRenderers.cursor.png");

			var bmp = ResourceImages.FromStream(myStream);

			var tex = new Core.Utils.OpenGL.Texture(bmp.Size, 4);
			tex.Upload(bmp);
			bmp.Dispose();
			myStream?.Dispose();

			return tex;
		}
	}
}
