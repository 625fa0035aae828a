using Core.Utils.OpenGL;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Core.Views.RenderStrategies
{
    /// <summary>
    /// Defines an abstract base class for all rendering strategies.
    /// </summary>
    public abstract class RenderStrategy
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(RenderStrategy));

        /// <summary>
        /// The control property - used for accessing camera server configurations etc.
        /// </summary>
        public Views.BaseViews.AbstractGLControl Control
        {
            get;set;
        }

        /// <summary>
        /// The default mask texture ID.
        /// </summary>
        public int DefaultMaskTextureID
        {
            get;
            set;
        }

        /// <summary>
        /// The shader program.
        /// </summary>
        public ShaderProgram ShaderProgram
        {
            get;
            set;
        }

        /// <summary>
        /// A mapping of cam ids to meshes.
        /// </summary>
        protected Dictionary<int, QuadMesh> _camIdMesh = new Dictionary<int, QuadMesh>();

        /// <summary>
        /// A mapping of cam ids to textures.
        /// </summary>
        protected Dictionary<int, Texture> _camIdTexture = new Dictionary<int, Texture>();

        /// <summary>
        /// A mapping of cam ids to texture ids.
        /// </summary>
        protected Dictionary<int, int> _camIdTextureId = new Dictionary<int, int>();

        /// <summary>
        /// A mapping of cam ids to mask ids.
        /// </summary>
        protected Dictionary<int, int> _camIdMaskId = new Dictionary<int, int>();

        /// <summary>
        /// The dictionary that holds render parameters for each cam ID separately.
        /// </summary>
        private Dictionary<int, Dictionary<string, object>> _namedParameters = new Dictionary<int, Dictionary<string, object>>();

        /// <summary>
        /// Renders the current quad mesh.
        /// </summary>
        public abstract void Render();

        /// <summary>
        /// Sets the viewport of the implementing controller control.
        /// Implemented specifically for each rendering strategy. This is the current best way to
        /// resolve any problems with the desired view, even though the strategy pattern is not
        /// strictly followed. 
        /// </summary>
        /// <param name="size">The size to set.</param>
        public abstract void SetViewPort(Size size);

        /// <summary>
        /// Sets the viewport of the implementing controller control.
        /// Implemented specifically for each rendering strategy. This is the current best way to
        /// resolve any problems with the desired view, even though the strategy pattern is not
        /// strictly followed. This method supports camera server streams that have y positive down
        /// instead of y positive up.
        /// </summary>
        /// <param name="size">The size to set.</param>
        public abstract void SetViewPortYInverted(Size size);

        /// <summary>
        /// Gets the identifiers of the visible cameras.
        /// </summary>
        /// <returns></returns>
        public abstract List<int> GetVisibleCamIDs();

        public virtual void SetTextureId(int camId, int textureId)
        {
            // Replaces any earlier ID for this camera; the strategy does not own or delete the GL
            // texture behind the ID.
            _camIdTextureId[camId] = textureId;
        }

        public virtual void SetMaskId(int camId, int maskId)
        {
            // Replaces any earlier mask ID; like texture IDs, these are plain GL names and are not
            // deleted here.
            _camIdMaskId[camId] = maskId;
        }

        public virtual void SetTexture(int camId, Texture texture)
        {
            // Overwrites without disposing a texture already stored for this camera, so callers
            // should call RemoveTexture first when replacing one.
            _camIdTexture[camId] = texture;
        }

        public virtual Texture GetTexture(int camId)
        {
            // Returns null when no texture is registered for the camera.
            Texture tex = null;
            _camIdTexture.TryGetValue(camId, out tex);
            return tex;
        }

        public virtual void RemoveTexture(int camId)
        {
            Texture texture = null;
            _camIdTexture.TryGetValue(camId, out texture);
            // An unknown camera ID is ignored; the texture is disposed before the entry is
            // dropped, so it must not be used afterwards.
            if (texture != null)
            {
                texture.Dispose();
                _camIdTexture.Remove(camId);
            }
        }

        public virtual void SetMesh(int camId, QuadMesh mesh)
        {
            // Overwrites without disposing a previous mesh for this camera; use RemoveMesh first
            // to free it.
            _camIdMesh[camId] = mesh;
            if (log.IsDebugEnabled)
            {
                log.Debug("RenderStrategy.SetMesh _camIdMesh.Count : " + _camIdMesh.Count);
            }
        }

        public virtual void UpdateMesh(int camId, List<Utils.Types.Quad> quads)
        {
            QuadMesh mesh = null;
            // Does nothing when no mesh was set for the camera yet; the quads are not stored
            // anywhere else.
            if (_camIdMesh.TryGetValue(camId, out mesh))
            {
                mesh.InitQuads(quads, true);
            }
        }

        public virtual QuadMesh GetMesh(int camId)
        {
            QuadMesh resultMesh = null;
            _camIdMesh.TryGetValue(camId, out resultMesh);
            if (log.IsDebugEnabled)
            {
                log.Debug("RenderStrategy.GetMesh _camIdMesh.Count : " + _camIdMesh.Count);
            }
            // Null when the camera has no mesh.
            return resultMesh;
        }

        public virtual void RemoveMesh(int camId)
        {
            QuadMesh mesh = null;
            _camIdMesh.TryGetValue(camId, out mesh);
            if (mesh != null)
            {
                // Disposes the mesh, so any caller still holding it from GetMesh holds a disposed
                // object.
                mesh.Dispose();
                _camIdMesh.Remove(camId);
            }
            if (log.IsDebugEnabled)
            {
                log.Debug("RenderStrategy.RemoveMesh");
            }
        }

        /// <summary>
        /// Applies the value to every camera that already has a parameter set; cameras added later
        /// do not receive it.
        /// </summary>
        public virtual void SetRenderParameters(string name, object value)
        {
            if (this.ShaderProgram != null)
            {
                // The shared shader also gets the value, but per-camera values copied in at render
                // time override it.
                ShaderProgram.AddParameter(name, value);
            }
            foreach (var paramList in _namedParameters.Values)
            {
                if (!paramList.ContainsKey(name))
                {
                    paramList.Add(name, value);
                }
                else
                {
                    paramList[name] = value;
                }
            }
        }

        /// <summary>
        /// Creates the camera's parameter set on first use, so this is how a camera gets one.
        /// </summary>
        public virtual void SetRenderParameters(int camId, string name, object value)
        {
            if (this.ShaderProgram != null)
            {
                ShaderProgram.AddParameter(name, value);
            }
            if (!_namedParameters.ContainsKey(camId))
            {
                _namedParameters.Add(camId, new Dictionary<string, object>());
            }
            if (!_namedParameters[camId].ContainsKey(name))
            {
                _namedParameters[camId].Add(name, value);
            }
            else
            {
                _namedParameters[camId][name] = value;
            }
        }

        public object GetRenderParameter(int camId, string name)
        {
            // Returns null both for an unknown camera and an unknown name.
            if (_namedParameters.ContainsKey(camId) && _namedParameters[camId].ContainsKey(name))
            {
                return _namedParameters[camId][name];
            }
            return null;
        }

        public Dictionary<string, object> GetRenderParameter(int camId)
        {
            // Unlike the getter above, this creates and keeps an empty set for an unknown camera,
            // so later global SetRenderParameters calls also reach it.
            if (!_namedParameters.ContainsKey(camId))
            {
                _namedParameters.Add(camId, new Dictionary<string, object>());
            }
            return _namedParameters[camId];
        }

        /// <summary>
        /// Clears the render strategy.
        /// </summary>
        public void ClearRenderStrategy()
        {
            // Meshes and textures are disposed; texture and mask IDs are only forgotten, as they
            // are not owned here.
            ClearMeshes();
            foreach (var texture in _camIdTexture.Values)
            {
                texture.Dispose();
            }
            _camIdTexture.Clear();
            _namedParameters.Clear();
            _camIdTextureId.Clear();
            _camIdMaskId.Clear();
        }

        /// <summary>
        /// Clears all meshes.
        /// </summary>
        public void ClearMeshes()
        {
            // Disposes every mesh before clearing, so meshes obtained earlier through GetMesh must
            // not be used after this.
            foreach (var mesh in _camIdMesh.Values)
            {
                mesh.Dispose();
            }
            _camIdMesh.Clear();
            if (log.IsDebugEnabled)
            {
                log.Debug("RenderStrategy.ClearMeshes");
            }
        }
    }
}
