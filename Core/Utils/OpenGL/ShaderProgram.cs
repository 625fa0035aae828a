/*
 * Links already compiled Shader objects into one GL program and feeds stored parameters to its
 * uniforms. The expected order is Shader.Init for each shader, an optional
 * SetBindFragDataLocation, then Init to attach and link, then Activate and Deactivate around
 * drawing. Parameters live in a name-to-value dictionary and are re-sent as uniforms on every
 * Activate. Dispose detaches the shaders and deletes the program, but leaves deleting the shaders
 * to their own Dispose.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace Core.Utils.OpenGL
{
    public class ShaderProgram : IDisposable
    {
        int _programId;
        List<Shader> _attachedShaders = new List<Shader>();
        /// <summary>
        /// Keys are uniform names; values of type float, int or ColorLookUpTexture are uploaded,
        /// and values of any other type are skipped.
        /// </summary>
        public Dictionary<string, object> _parameters = new Dictionary<string,object>();

        public ShaderProgram(List<Shader> shaders) 
        {
            _attachedShaders.AddRange(shaders);
        }

        public Dictionary<string, object> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        // HACK: we guess that parameters will be set only once, at program definition
        public void AddParameter(string key, object value)
        {
            // The first value stored under a key wins; later calls with the same key are ignored,
            // so changing a value needs the Parameters dictionary.
            if (!_parameters.ContainsKey(key))
            {
                _parameters.Add(key, value);
            }
        }

        public object GetParameter(string key)
        {
            // Yields null for a key that is not present.
            object res = null;
            if (_parameters.ContainsKey(key))
            {
                _parameters.TryGetValue(key, out res);
            }

            return res;
        }

        public bool Init()
        {
            // Reuses a program already created by SetBindFragDataLocation, so the output binding
            // made there takes effect at this link.
            if (_programId == 0) _programId = GL.CreateProgram();

            foreach (Shader attachedShader in _attachedShaders)
            {
                // A shader whose Init was not run or failed still has ShaderId 0 here.
                GL.AttachShader(_programId, attachedShader.ShaderId);
            }

            GL.LinkProgram(_programId);

            int programInfo;
            GL.GetProgram(_programId, ProgramParameter.LinkStatus, out programInfo);


            // When linking fails, GetErrorMessage returns the linker log.
            return (programInfo != 0);
        }

        public void Activate()
        {
            GL.UseProgram(_programId);
            // Uniform calls act on the program in use, so parameters can only be uploaded after
            // UseProgram.
            InitializeParameters();
        }

        public void Deactivate()
        {
            GL.UseProgram(0);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_programId != 0)
            {
                foreach (Shader attachedShader in _attachedShaders)
                {
                    GL.DetachShader(_programId, attachedShader.ShaderId);
                }
                GL.DeleteProgram(_programId);
            }
        }

        #endregion

        public bool SetUniformFloat(string uniformName, float v)
        {
            int l = GL.GetUniformLocation(_programId, uniformName);
            // GetUniformLocation returns -1 for a name that is not an active uniform, including
            // one the compiler removed as unused; the method then returns false and sets nothing.
            if (l == -1) return false;
            GL.Uniform1(l, v);
            return true;
        }

        public bool SetUniformInt(string uniformName, int i)
        {
            int l = GL.GetUniformLocation(_programId, uniformName);
            if (l == -1) return false;
            GL.Uniform1(l, i);
            return true;
        }

        public bool SetTexture(string uniformName, TextureUnit unit)
        {
            int l = GL.GetUniformLocation(_programId, uniformName);
            if (l == -1) return false;
            // A sampler uniform takes the unit index, not the enum value: Texture2 minus Texture0
            // gives 2.
            GL.Uniform1(l, unit - TextureUnit.Texture0);
            return true;
        }

        public bool SetTexture(string uniformName, int number)
        {
            int l = GL.GetUniformLocation(_programId, uniformName);
            if (l == -1) return false;
            GL.Uniform1(l, number);
            return true;
        }

        public void SetBindFragDataLocation(string frag)
        {
            if (_programId == 0) _programId = GL.CreateProgram();
            // Binds the named fragment output to color number 0; this must precede Init, because
            // the binding only applies at link time.
            GL.BindFragDataLocation(_programId, 0, frag);
        }

#region privates
        private void InitializeParameters()
        {
            foreach (KeyValuePair<string, object> parameter in _parameters)
            {
                // The exact-type test means a boxed double or long matches no branch, and a null
                // value would throw on GetType.
                if (parameter.Value.GetType() == typeof(float))
                    SetUniformFloat(parameter.Key, (float)parameter.Value);

                else if (parameter.Value.GetType() == typeof(int))
                    SetUniformInt(parameter.Key, (int)parameter.Value);


                else if (parameter.Value.GetType() == typeof(ColorLookUpTexture))
                {
                        // Every lookup table goes to unit 2 as a 1D texture, and unit 2 stays
                        // active afterwards.
                        GL.ActiveTexture(TextureUnit.Texture2);
                        GL.BindTexture(TextureTarget.Texture1D, ((ColorLookUpTexture)parameter.Value).TextureID);
                        SetTexture(parameter.Key, TextureUnit.Texture2);


                }
            }
        }
#endregion

        public string GetErrorMessage()
        {
            return GL.GetProgramInfoLog(_programId);
        }
    }
}
