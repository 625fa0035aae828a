using System;
using System.Collections.Generic;
using Core.Models.Types;
using Core.Utils.Types;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// Raised with the ids of the cameras that are now visible.
    /// </summary>
    public delegate void VisbleCamIDsChangedDelegate(List<int> camIDs);

    /// <summary>
    /// Knows which cameras are in sight.
    /// </summary>
    public interface ICanDetermineVisibleCamIDs
    {
        event VisbleCamIDsChangedDelegate VisibleCamIDsChanged;

        List<int> GetVisibleCamIDs();
    }

    /// <summary>
    /// Shows one selected camera.
    /// </summary>
    public interface ISupportCameraIDSelection
    {
        void SetSelectedCamID(int camID);

        int GetSelectedCamID();
    }

    /// <summary>
    /// Takes the camera server configuration that lays out the cameras.
    /// </summary>
    public interface ISupportCameraServerConfiguration
    {
        void SetCameraServerConfiguration(CameraServerConfiguration config);

        /// <summary>
        /// Applies the global yaw, pitch and roll of the configuration set before again.
        /// </summary>
        void ReloadCameraServerConfigurationGlobalParameters();
    }

    /// <summary>
    /// Takes a mask per camera for blending the images.
    /// </summary>
    public interface ISupportBlending
    {
        /// <summary>
        /// data points to width x height bytes of one channel.
        /// </summary>
        void SetMask(int camID, IntPtr data, int width, int height);
    }

    /// <summary>
    /// Holds the mesh of each camera as quads.
    /// </summary>
    public interface ICanModifyQuads
    {
        void SetQuadsForCamID(int camID, List<Quad> quads);

        /// <summary>
        /// Null for a camera without quads.
        /// </summary>
        List<Quad> GetQuadsForCamID(int camID);
    }
}
