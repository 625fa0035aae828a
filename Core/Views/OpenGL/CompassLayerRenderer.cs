/*
 * Draws a compass overlay as two textured quads at fixed angular positions: a stationary
 * background image and, over it, a compass image rotated about the vertical axis by the current
 * heading. Both images are read from embedded resources in the constructor, but they become GL
 * textures only on the first Render call, after which the bitmaps are disposed. A lock-guarded
 * static accessor hands out one shared renderer, while the public constructor still allows
 * separate instances.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Imaging;
using Core.Layers.Interfaces;

using Core.Utils.OpenGL;
using Core.Utils.Units;
using Core.Views.OpenGL.LayerRenderers;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Reflection;

#endregion

namespace Core.Views.OpenGL
{
    public class CompassLayerRenderer : GLFeatureLayerRenderer
    {
        private Bitmap compassBitmap;
        private Core.Utils.OpenGL.Texture compassTexture;

        // Render Bitmaps
        private Bitmap backgroundBitmap;
        private Core.Utils.OpenGL.Texture backgroundTexture;


        //Singleton Pattern
        private static CompassLayerRenderer instance = null;
        private static object lockObject = new object();


        /// <summary>
        /// Returns the shared renderer, creating it under the lock on the first call; parameters
        /// passed on later calls are ignored because the existing instance is returned unchanged.
        /// </summary>
        public static CompassLayerRenderer getInstance(GLFeatureLayerRendererParameters parameters)
        {
            lock (lockObject)
            {
                if (instance == null)
                {
                    instance = new CompassLayerRenderer(parameters);
                }
                return instance;
            }


        }
      
        public override void UpdateRenderParameters()
        {
        }

        public CompassLayerRenderer(GLFeatureLayerRendererParameters parameters)
            : base(parameters)
        {
            Layer = parameters.Layer;
            MaxVisibleDistance = 30;//meters
            Visible = true;

            System.Reflection.Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();

            // The resource name must match the embedded file's namespace path; a missing resource
            // yields a null stream and a plain square instead of the picture.
            System.IO.Stream fileStream = myAssembly.GetManifestResourceStream("Core.Views.OpenGL.LayerRenderers.compass.png");

            compassBitmap = LayerRenderers.ResourceImages.FromStream(fileStream);

            fileStream = myAssembly.GetManifestResourceStream("Core.Views.OpenGL.LayerRenderers.background.png");

            backgroundBitmap = LayerRenderers.ResourceImages.FromStream(fileStream);

        }

        public override void Render()
        {
           
            if (!Visible)
            {
                return;
            }

            // The four corners come from angle pairs given in degrees and converted to radians,
            // for example 45 * π/180 ≈ 0.785; pairing ±45 with -36 and -144 gives the corners of
            // one quad, which both draws below reuse.
            var p1 = CalculatePointFromAngles((45) * (Math.PI / 180), (-36) * (Math.PI / 180)); //Compass specific CalculatePoint for perpectual translation
            var p2 = CalculatePointFromAngles((-45) * (Math.PI / 180), (-36) * (Math.PI / 180));
            var p3 = CalculatePointFromAngles((45) * (Math.PI / 180), (-144) * (Math.PI / 180));
            var p4 = CalculatePointFromAngles((-45) * (Math.PI / 180), (-144) * (Math.PI / 180));

            // The texture is built from the bitmap once and the bitmap is disposed right after, so
            // this null check is what keeps later frames from touching the disposed bitmap.
            if (compassTexture == null)
            {
                compassTexture = new Core.Utils.OpenGL.Texture(compassBitmap.Size, 4);
                compassTexture.Upload(compassBitmap);
                compassBitmap.Dispose();
            }

            if (backgroundTexture == null)
            {
                backgroundTexture = new Core.Utils.OpenGL.Texture(backgroundBitmap.Size, 4);
                backgroundTexture.Upload(backgroundBitmap);
                backgroundBitmap.Dispose();
            }

            // Alpha blending lets transparent pixels of the compass image show the background quad
            // drawn first.
            GL.Enable(EnableCap.Texture2D);
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.MatrixMode(MatrixMode.Modelview);

            GL.ActiveTexture(TextureUnit.Texture0);
            // The background is drawn first and without rotation, so it stays fixed while the
            // compass turns over it.
            GL.BindTexture(TextureTarget.Texture2D, backgroundTexture.TextureID);
            GL.PushMatrix();
            GL.Color3(Color.White);
            GL.Begin(BeginMode.Quads);
            // Texture corner (0,0) goes to p2, (0,1) to p1, (1,1) to p4 and (1,0) to p3; changing
            // this pairing mirrors or turns the image.
            GL.TexCoord2(0.0, 0.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p2.X, p2.Y, p2.Z);
            GL.TexCoord2(0.0, 1.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p1.X, p1.Y, p1.Z);
            GL.TexCoord2(1.0, 1.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p4.X, p4.Y, p4.Z);
            GL.TexCoord2(1.0, 0.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p3.X, p3.Y, p3.Z);
            GL.End();
            GL.PopMatrix();
            GL.BindTexture(TextureTarget.Texture2D, 0);

            GL.ActiveTexture(TextureUnit.Texture0);
            GL.BindTexture(TextureTarget.Texture2D, compassTexture.TextureID);
            GL.PushMatrix();
            // Only this quad is rotated, by CurrentHeading degrees about the Y axis; the push/pop
            // pair keeps the rotation from carrying into later drawing.
            GL.Rotate(CurrentHeading, 0, 1, 0);

            GL.Color3(Color.White);
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0.0, 0.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p2.X, p2.Y, p2.Z);
            GL.TexCoord2(0.0, 1.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p1.X, p1.Y, p1.Z);
            GL.TexCoord2(1.0, 1.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p4.X, p4.Y, p4.Z);
            GL.TexCoord2(1.0, 0.0);
            GL.Normal3(0.0, 1.0, 0.0);
            GL.Vertex3(p3.X, p3.Y, p3.Z);
            GL.End();
            GL.PopMatrix();
            // Unbinding leaves texture unit 0 empty for whatever draws next.
            GL.BindTexture(TextureTarget.Texture2D, 0);
        }
    }
}
