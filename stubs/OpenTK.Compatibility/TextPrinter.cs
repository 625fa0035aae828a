// Stand-in for OpenTK.Compatibility's TextPrinter (OpenTK 1's text drawing, dropped from
// OpenTK 2): text is measured and drawn with GDI+ into a texture that is drawn as a quad in
// window pixels (origin top left) between Begin and End.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using OpenTK.Graphics.OpenGL;

namespace OpenTK.Graphics
{
    /// <summary>Quality of the drawn glyphs.</summary>
    public enum TextQuality
    {
        Default,
        Low,
        Medium,
        High
    }

    /// <summary>How Print handles the text.</summary>
    [Flags]
    public enum TextPrinterOptions
    {
        Default = 0,
        NoCache = 1
    }

    /// <summary>The size of a measured text.</summary>
    public class TextExtents
    {
        public RectangleF BoundingBox { get; internal set; }
    }

    /// <summary>Draws text into the current GL context.</summary>
    public sealed class TextPrinter : IDisposable
    {
        private readonly TextRenderingHint _hint;

        public TextPrinter(TextQuality quality)
        {
            _hint = quality == TextQuality.Low ? TextRenderingHint.SingleBitPerPixelGridFit : TextRenderingHint.AntiAliasGridFit;
        }

        /// <summary>Sets up window pixel coordinates; End restores the matrices.</summary>
        public void Begin()
        {
            int[] viewport = new int[4];
            GL.GetInteger(GetPName.Viewport, viewport);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.Ortho(0, viewport[2], viewport[3], 0, -1, 1);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
        }

        public void End()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
        }

        public TextExtents Measure(string text, Font font)
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.TextRenderingHint = _hint;
                SizeF size = g.MeasureString(text, font);
                return new TextExtents { BoundingBox = new RectangleF(PointF.Empty, size) };
            }
        }

        /// <summary>Draws the text with its top left corner at the rectangle's location.</summary>
        public void Print(string text, Font font, Color color, RectangleF rect, TextPrinterOptions options)
        {
            // Only the rectangle's location is used: the text keeps its measured size and options
            // is ignored, unlike OpenTK's TextPrinter, which lays the text out within the
            // rectangle's width and height.
            SizeF size = Measure(text, font).BoundingBox.Size;
            int w = Math.Max(1, (int)Math.Ceiling(size.Width));
            int h = Math.Max(1, (int)Math.Ceiling(size.Height));
            using (Bitmap bmp = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                using (Brush brush = new SolidBrush(color))
                {
                    g.TextRenderingHint = _hint;
                    g.DrawString(text, font, brush, 0, 0);
                }

                // A texture is made and deleted on every call, so nothing is cached whatever the
                // options, where OpenTK's TextPrinter caches glyphs unless NoCache is set.
                int texture = GL.GenTexture();
                GL.PushAttrib(AttribMask.EnableBit | AttribMask.ColorBufferBit | AttribMask.TextureBit);
                GL.Enable(EnableCap.Texture2D);
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                GL.BindTexture(TextureTarget.Texture2D, texture);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, w, h, 0, OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
                bmp.UnlockBits(data);

                GL.Color4(1f, 1f, 1f, 1f);
                GL.Begin(PrimitiveType.Quads);
                GL.TexCoord2(0, 0); GL.Vertex2(rect.X, rect.Y);
                GL.TexCoord2(1, 0); GL.Vertex2(rect.X + w, rect.Y);
                GL.TexCoord2(1, 1); GL.Vertex2(rect.X + w, rect.Y + h);
                GL.TexCoord2(0, 1); GL.Vertex2(rect.X, rect.Y + h);
                GL.End();
                GL.PopAttrib();
                GL.DeleteTexture(texture);
            }
        }

        public void Dispose()
        {
        }
    }
}
