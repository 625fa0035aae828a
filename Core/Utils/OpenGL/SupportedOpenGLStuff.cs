/*
 * Records which optional OpenGL features and size limits the current implementation offers, as
 * static fields that other classes read, such as Shader.Init checking Shaders. Detection runs
 * once, the first time the class is used, and needs a current GL context then. Each feature is
 * probed by calling one of its functions; any exception leaves its flag false.
 */
using System.Drawing;
using System.Text;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    // Auxiliary class that checks for features on OpenGL implementation, such as multitexture, shaders, buffers, etc.
    public class SupportedOpenGLStuff
    {
        public static bool Shaders = false;
        public static bool Multitexture = false;
        public static bool Buffers = false;
        public static Size MaxViewportSize = new Size(1024, 1024);
        public static Size MaxTextureSize = new Size(1024, 1024);
        public static bool SupportsNPOTTextures = false;

        /// <summary>
        /// A static field initializer, so Init runs during type initialization, before any flag is
        /// read.
        /// </summary>
        static bool _initialized = Init();

        static bool Init()
        {
            GL.GetString(StringName.Extensions);

            // Primitive 
            try
            {
                GL.MultiTexCoord1(TextureUnit.Texture0, 1.0d);
                Multitexture = true;

            }
            catch { }

            try
            {
                GL.DeleteShader(0);
                Shaders = true;
            }
            catch { }

            try
            {
                GL.IsBuffer(0);
                Buffers = true;
            }
            catch { }

            int[] val = new int[2];
            GL.GetInteger(GetPName.MaxViewportDims,val);
            // MaxViewportDims fills both array entries, width then height.
            MaxViewportSize = new Size(val[0],val[1]);

            GL.GetInteger(GetPName.MaxTextureSize, val);
            // MaxTextureSize is a single value, used for both width and height.
            MaxTextureSize = new Size(val[0], val[0]);

            return true;
        }
     }
}
