using System.Collections.Generic;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// The ways a view can lay out the camera images.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// The cameras on a sphere around the viewer.
        /// </summary>
        SPHERIC,
        /// <summary>
        /// All cameras side by side.
        /// </summary>
        MULTI_CAM,
        /// <summary>
        /// One selected camera.
        /// </summary>
        SINGLE_CAM,
        /// <summary>
        /// The whole panorama unrolled.
        /// </summary>
        EQUIRECTANGULAR
    }

    /// <summary>
    /// A view that can switch between render modes and takes render parameters.
    /// </summary>
    public interface ISupportRenderModes
    {
        List<RenderMode> GetSupportedRenderModes();

        void SetRenderMode(RenderMode renderMode);

        RenderMode GetCurrentRenderMode();

        /// <summary>
        /// Sets a named parameter (e.g. "brightness") for all cameras.
        /// </summary>
        void SetRenderParameters(string name, object value);

        /// <summary>
        /// Sets a named parameter for one camera.
        /// </summary>
        void SetRenderParameters(int camId, string name, object value);
    }
}
