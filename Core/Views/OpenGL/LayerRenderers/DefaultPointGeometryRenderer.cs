/*
 * Draws point features in an OpenGL view. A feature with an "icon" attribute, or a layer whose
 * "layer-icon" option is a non-empty string, gets a textured quad sized by angle. Then either the
 * feature's TEXT attribute is drawn as a label, or the point is drawn as an outlined dot with an
 * optional label. Icon bitmaps are loaded from disk once per name and cached as textures along
 * with their pixel sizes. CreateQuad reads those sizes for the aspect ratio, so GetIconTexture
 * must succeed for a name before CreateQuad runs for it. For interactive layers, the window-space
 * outline of each drawn shape is added to screenCoordinates, which Render resets on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace Core.Views.OpenGL.LayerRenderers
{

	public class DefaultPointGeometryRenderer : GeometryTypeRenderer
	{
		
		#region private fields

		/// <summary>
		/// Fill size of the dot; the outline behind it is drawn at 1.5 times this, so 3 gives a
		/// 4.5-pixel outline. The interactive hit square uses this value as its half-width.
		/// </summary>
		private float _pointSize = 3f;

		/// <summary>
		/// The selected highlight is drawn first at 5 pixels, so only the part extending past the
		/// 4.5-pixel outline stays visible.
		/// </summary>
		private float _selectedPointSize = 5f;
		private Color _selectedPointColor = Color.Red;

		/// <summary>
		/// Width and color of the loop drawn around a selected icon's quad.
		/// </summary>
		private float _selectedLineWidth = 3f;
		private Color _selectedLineColor = Color.Red;
        /// <summary>
        /// Fallback text color, used when the layer options have no "layer-color" and the feature
        /// has no convertible COLOR attribute.
        /// </summary>
        private Color _textColor = Color.Yellow;
		
		
		private float _iconSizeHorizontalFov = 5f;
		
		/// <summary>
		/// Keyed by the icon name exactly as given, either a bare name or a rooted path. A name
		/// whose file is not found is not stored, so the disk lookup repeats on every render for
		/// that name.
		/// </summary>
		private Dictionary<string, Texture> _iconTextures = new Dictionary<string, Texture>();
		
		/// <summary>
		/// Filled together with _iconTextures from the loaded bitmap's width and height.
		/// </summary>
		private Dictionary<string, Size> _iconSizes = new Dictionary<string, Size>();

        
		#endregion

		#region overrides

		/// <summary>
		/// The icon is drawn in addition to the text label or dot, not instead of them.
		/// </summary>
		public override void Render(IGeometry geometry, IAttributesTable attributes, 
			GLFeatureLayerRenderer layerRenderer, string label, bool selected)
		{
			// Reset here so the recorded screen outlines describe only this feature.
			screenCoordinates = new System.Collections.Generic.List<System.Collections.Generic.List<Point>>();

			if (attributes.GetNames().Contains("icon") || 
				(layerRenderer.Options.ContainsKey("layer-icon") && !string.IsNullOrEmpty(layerRenderer.Options["layer-icon"] as string)))
			{
				RenderIcon(geometry as IPoint, attributes, layerRenderer, selected);
            }

            // With a TEXT attribute, the text replaces the dot, and the label argument is not
            // drawn.
            if (attributes.GetNames().Contains("TEXT"))
            {
                RenderTextLabel(geometry as IPoint, attributes, layerRenderer);
            }
            else
            {
                RenderPoint(geometry as IPoint, attributes, layerRenderer, label, selected);
            }
        }

        /// <summary>
        /// Text color precedence is a COLOR attribute of a type ColorConverter accepts, then the
        /// "layer-color" option, then yellow. The option is cast directly, so it must hold a Color.
        /// </summary>
        private void RenderTextLabel(IPoint iPoint, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer)
        {
            var glPoint = layerRenderer.CalculateGLPoint(new NetTopologySuite.Geometries.CoordinateZ(iPoint.X, iPoint.Y, iPoint.Z));

            Color textColor = layerRenderer.Options.ContainsKey("layer-color") 
				? (Color)layerRenderer.Options["layer-color"] 
				: _textColor;

            var converter = new ColorConverter();
            if (attributes.GetNames().Contains("COLOR") && converter.CanConvertFrom(attributes["COLOR"].GetType()))
            {
                textColor = (Color)converter.ConvertFrom(attributes["COLOR"]);
            }
            
            OpenGLUtils.RenderText(attributes["TEXT"] as string, glPoint, textColor);
        }

        private void RenderIcon(IPoint point, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer, bool selected)
        {
            // A per-feature "icon" attribute takes precedence over the layer's "layer-icon"
            // option.
            string iconName = attributes.GetNames().Contains("icon") ? attributes["icon"] as string : layerRenderer.Options["layer-icon"] as string;

            // Only a boxed double is accepted as the scale; an int or float option leaves it at
            // 1.0.
            double scale = 1.0;
            object s;
            if (layerRenderer.Options.TryGetValue("layer-icon-scale", out s) &&
                s is double)
            {
                scale = (double)s;
            }

            Texture iconTexture = GetIconTexture(iconName);

            // If the icon file cannot be found, nothing is drawn and no screen outline is
            // recorded.
            if (iconTexture == null) { return; }

            var glPoint = layerRenderer.CalculateGLPoint(new NetTopologySuite.Geometries.CoordinateZ(point.X, point.Y, point.Z));
            var yawPitch = layerRenderer.CalculateYawPitch(point);
            double distance = layerRenderer.GetDistance(point.Coordinate);
            List<Vector3d> quad = CreateQuad(yawPitch, distance, iconName, layerRenderer, scale);

            // The selection loop is drawn before the textured quad, using the same corner
            // positions.
            if (selected)
            {
                GL.LineWidth(_selectedLineWidth);
            
				GL.Enable(EnableCap.LineSmooth);
            
				GL.Begin(BeginMode.LineLoop);
            
				GL.Color4(_selectedLineColor);
                foreach (var point2 in quad)
                {
                    GL.Vertex3(point2.X, point2.Y, point2.Z);
                }

                GL.Vertex3(quad[0].X, quad[0].Y, quad[0].Z);

                GL.End();
            }

            // Blending lets the PNG's alpha channel show through.
            GL.Enable(EnableCap.Blend);
            GL.Enable(EnableCap.Texture2D);
            GL.MatrixMode (MatrixMode.Modelview);

            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, iconTexture.TextureID);
            
            // Under OpenGL's default modulate texture mode, white leaves the texel colors
            // unchanged.
            GL.Color3(Color.White); // glcolor messes with transparency

            GL.Begin(BeginMode.Quads);

            GL.TexCoord2(0, 1); GL.Vertex3(quad[0].X, quad[0].Y, quad[0].Z); // top left
            GL.TexCoord2(1, 1); GL.Vertex3(quad[1].X, quad[1].Y, quad[1].Z); // top right
            GL.TexCoord2(1, 0); GL.Vertex3(quad[2].X, quad[2].Y, quad[2].Z); // bottom right
            GL.TexCoord2(0, 0); GL.Vertex3(quad[3].X, quad[3].Y, quad[3].Z); // bottom left

            GL.End();

            // Unbinding and disabling texturing and blending keeps them from affecting later
            // untextured drawing.
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.Disable(EnableCap.Texture2D);
            GL.Disable(EnableCap.Blend);



            // Records the window positions of the four quad corners.
            if (layerRenderer.Interactive)
            {
                screenCoordinates.Add(OpenGLUtils.GetWindowCoordinates(quad));
            }
        }

        /// <summary>
        /// The quad's angular width is 1/distance times scale, and its height is that width times
        /// the icon's height/width ratio. The quad is centred horizontally on the yaw. Its bottom
        /// edge sits at the pitch, so the point marks the bottom-centre of the icon.
        /// </summary>
        private List<Vector3d> CreateQuad(Pair<double, double> yawPitch, double distance, string iconName, GLFeatureLayerRenderer layerRenderer, double scale)
        {
            // Below 0.001, the quad ignores yawPitch and is centred on yaw 0 and pitch -π/2. It is
            // centred vertically there instead of resting on the point.
            if (distance < 0.001)
            {
                // if the distance from the gps coordinate is too close then just draw the icon at the gps coordinate
                // This tries to keep the icon the same size as if distance = 1.0.
                double curDistance = (distance < 0.000001) ? 1.0 : (1.0 / distance);
                double angleX = curDistance;
                double angleY = angleX * _iconSizes[iconName].Height / _iconSizes[iconName].Width;
                angleX *= scale;
                angleY *= scale;

                Vector3d lowerLeft = layerRenderer.CalculatePointFromAngles((0.0 - angleX / 2.0), (0 - Math.PI / 2.0) + (angleY / 2.0));
                Vector3d upperLeft = layerRenderer.CalculatePointFromAngles((0.0 - angleX / 2.0), (0 - Math.PI / 2.0) - (angleY / 2.0));
                Vector3d lowerRight = layerRenderer.CalculatePointFromAngles((0.0 + angleX / 2.0), (0 - Math.PI / 2.0) + (angleY / 2.0));
                Vector3d upperRight = layerRenderer.CalculatePointFromAngles((0.0 + angleX / 2.0), (0 - Math.PI / 2.0) - (angleY / 2.0));

                return new List<Vector3d>{ lowerLeft, upperRight, upperLeft, lowerRight };
            }

            // Example: at distance 4 the width is 0.25. For a 100x50 icon the height is 0.125, and
            // scale 2 makes them 0.5 and 0.25.
            double curDistance2 = (distance < 0.000001) ? 1.0 : 1.0 / distance;
            double angleX2 = curDistance2;
            double angleY2 = angleX2 * _iconSizes[iconName].Height / _iconSizes[iconName].Width;
            angleX2 *= scale;
            angleY2 *= scale;

            Vector3d upperLeft2 = layerRenderer.CalculatePointFromAngles((yawPitch.first - angleX2 / 2.0), (yawPitch.second + angleY2));
            Vector3d lowerLeft2 = layerRenderer.CalculatePointFromAngles((yawPitch.first - angleX2 / 2.0), (yawPitch.second));
            Vector3d upperRight2 = layerRenderer.CalculatePointFromAngles((yawPitch.first + angleX2 / 2.0), (yawPitch.second + angleY2));
            Vector3d lowerRight2 = layerRenderer.CalculatePointFromAngles((yawPitch.first + angleX2 / 2.0), (yawPitch.second));
            // RenderIcon pairs these four corners, in this order, with texture coordinates (0,1),
            // (1,1), (1,0), (0,0).
            return new List<Vector3d>{ lowerLeft2, lowerRight2, upperRight2, upperLeft2 };
        }

        /// <summary>
        /// The highlight, the outline and the fill are all drawn at the same vertex with shrinking
        /// point sizes, so later draws cover the middle of earlier ones.
        /// </summary>
        private void RenderPoint(IPoint iPoint, IAttributesTable attributes, GLFeatureLayerRenderer layerRenderer, string label, bool selected)
        {
            var glPoint = layerRenderer.CalculateGLPoint(iPoint.Coordinate);
            

            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, 0); // bind to default texture


            if (selected)
            {
                GL.PointSize(_selectedPointSize);
                GL.Color4(_selectedPointColor);

                GL.Begin(BeginMode.Points);
                GL.Vertex3(glPoint.X, glPoint.Y, glPoint.Z);
                GL.End();
            }


            GL.PointSize(_pointSize * 1.5f);
            SetOutline_GLCOLOR(attributes);

            GL.Begin(BeginMode.Points);

            GL.Vertex3(glPoint.X, glPoint.Y, glPoint.Z);
            
            GL.End();

            GL.PointSize(_pointSize);
            SetFill_GLCOLOR(attributes);

            GL.Begin(BeginMode.Points);

            GL.Vertex3(glPoint.X, glPoint.Y, glPoint.Z);
            
            GL.End();

            if (layerRenderer.Interactive)
            {
                var window = OpenGLUtils.GetWindowCoordinates(glPoint);
                // A null window position adds no hit outline.
                if (window != null)
                {
                    var coordinates = new System.Collections.Generic.List<Point>();

                    // The square spans ±_pointSize around the window position. At (100,200) with
                    // size 3, the corners are (97,197), (103,197), (103,203), (97,203); adding p4
                    // before p3 keeps them in order around the edge.
                    int x = (int)window.Value.X, y = (int)window.Value.Y, s = (int)_pointSize;
                    Point p1 = new Point(x - s, y - s),
                        p2 = new Point(x + s, y - s),
                        p3 = new Point(x - s, y + s),
                        p4 = new Point(x + s, y + s);

                    coordinates.Add(p1);
                    coordinates.Add(p2);
                    coordinates.Add(p4);
                    coordinates.Add(p3);

                    screenCoordinates.Add(coordinates);
                }
            }

            GL.Disable(EnableCap.Texture2D);

            var glPointText = layerRenderer.CalculateGLPoint(new NetTopologySuite.Geometries.CoordinateZ(iPoint.X, iPoint.Y, iPoint.Z));
            // Same color precedence as in RenderTextLabel.
            Color textColor = layerRenderer.Options.ContainsKey("layer-color") 
				? (Color)layerRenderer.Options["layer-color"] 
				: _textColor;

            var converter = new ColorConverter();
            if (attributes.GetNames().Contains("COLOR") && converter.CanConvertFrom(attributes["COLOR"].GetType()))
            {
                textColor = (Color)converter.ConvertFrom(attributes["COLOR"]);
            }

            // With a null label, the color is still worked out but no text is drawn.
            if (label != null)
            {
                
                OpenGLUtils.RenderText(label, glPointText, textColor);
            }

        }


		#endregion

        /// <summary>
        /// Looks first for Icons/&lt;name&gt;.png beside the executing assembly, then uses the name
        /// itself if it is a rooted path. For example, "pin" resolves to
        /// &lt;exeDir&gt;/Icons/pin.png. Returns null when neither file exists.
        /// </summary>
        private Texture GetIconTexture(string iconName)
        {
            GL.Enable(EnableCap.Texture2D);

            if (!_iconTextures.ContainsKey(iconName))
            {
                string pathToExe = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string iconPath = pathToExe + Path.DirectorySeparatorChar + "Icons" + 
					Path.DirectorySeparatorChar + iconName + ".png";

                if (!File.Exists(iconPath))
                {
                    if (Path.IsPathRooted(iconName))
                    {
                        iconPath = iconName;
                    }

                    if (!File.Exists(iconPath))
                    {
                        return null;
                    }
                }

				// The bitmap is disposed once its pixels are uploaded; only the texture and its
				// size are kept.
				using(Bitmap bmp = (Bitmap)Bitmap.FromFile(iconPath))
				{
                    Texture texture = new Texture(bmp.Size, 4);
	                texture.Upload(bmp);
	                _iconTextures[iconName] = texture;
	                _iconSizes[iconName] = new Size(bmp.Width, bmp.Height);
				}

                
            }

            GL.Disable(EnableCap.Texture2D);

            return _iconTextures[iconName];
        }
    }
}
