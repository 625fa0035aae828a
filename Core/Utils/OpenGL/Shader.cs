/*
 * Wraps one GLSL shader: the constructor only stores its type and source, Init creates and
 * compiles the GL shader object, and Dispose deletes it. Init must run with a current GL context
 * before ShaderProgram attaches the shader, since ShaderId stays 0 until then.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    public class Shader : IDisposable
    {
        ShaderType _type;
        int _shaderId;
        string _shaderSource;

        public int ShaderId
        {
            get { return _shaderId; }
        }

        public Shader(ShaderType type, string shaderSource) 
        {
            _type = type;
            _shaderSource = shaderSource;
        }

        /// <summary>
        /// Returns false without touching GL when SupportedOpenGLStuff reports no shader support or
        /// creation yields id 0; otherwise it returns the compile status, and after a failure
        /// GetErrorMessage returns the compiler log.
        /// </summary>
        public bool Init()
        {
            if (!SupportedOpenGLStuff.Shaders)
            {
                return false;
            }
            _shaderId = GL.CreateShader(_type);
            if (_shaderId == 0)
            {
                return false;
            }
            // The sources mix float and int literals, which GLSL 1.20 converts implicitly and the
            // 1.10 default of a source without a version refuses.
            GL.ShaderSource(_shaderId, _shaderSource.Contains("#version") ? _shaderSource : "#version 120\n" + _shaderSource);
            GL.CompileShader(_shaderId);
            int shaderInfo;
            GL.GetShader(_shaderId, ShaderParameter.CompileStatus, out shaderInfo);
            return (shaderInfo != 0);

        }
        #region IDisposable Members

        public void Dispose()
        {
            // Id 0 means Init never created an object, so there is nothing to delete.
            if (_shaderId != 0)
            {
                GL.DeleteShader(_shaderId);
            }
        }

        #endregion

        public string GetErrorMessage()
        {
            return GL.GetShaderInfoLog(_shaderId);
        }
    }
}
