using System.Collections.Generic;

namespace Core.Views.OpenGL
{
    /// <summary>
    /// Keeps the OpenGL texture into which the images of each camera are uploaded, so that a
    /// view can hand the texture of each camera to its render strategy.
    /// </summary>
    /// <typeparam name="TKey">The camera id.</typeparam>
    /// <typeparam name="TImage">The type of the uploaded images.</typeparam>
    public class ImageUploaderGPU<TKey, TImage>
    {
        private readonly Dictionary<TKey, int> _camIdTextureId = new Dictionary<TKey, int>();

        /// <summary>
        /// The texture id of each camera.
        /// </summary>
        public Dictionary<TKey, int> CamIdTextureId
        {
            get { return _camIdTextureId; }
        }
    }
}
