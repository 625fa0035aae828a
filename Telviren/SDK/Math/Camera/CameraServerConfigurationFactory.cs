using System.Collections.Generic;
using System.Linq;
using Core.Models.Types;
using CameraServerConfiguration = Telviren.SDK.Data.Types.CameraServerConfiguration;

namespace Telviren.SDK.Math.Camera
{
    /// <summary>
    /// Builds camera setups from camera lists.
    /// </summary>
    public static class CameraServerConfigurationFactory
    {
        /// <summary>
        /// One camera server holding a window per camera, in camera number order; the number
        /// becomes the window's stream index and the name its ID.
        /// </summary>
        public static CameraServerConfiguration CreateCameraServerConfiguration(IDictionary<int, string> cameraTable)
        {
            var windows = new CameraWindowConfiguration();
            foreach (var camera in cameraTable.OrderBy(c => c.Key))
            {
                windows.CameraWindows.Add(new CameraWindow { StreamIndex = camera.Key, ID = camera.Value, Enable = true });
            }

            var configuration = new CameraServerConfiguration();
            configuration.CameraServers.Add(new CameraServer("Mdb") { CameraWindowConfiguration = windows });
            return configuration;
        }

        /// <summary>
        /// Rebuilds every window's mesh from its mesh angles and the server's global yaw.
        /// </summary>
        public static void RegenerateCameraServerConfiguration(CameraServerConfiguration configuration)
        {
            foreach (var server in configuration.CameraServers)
            {
                foreach (var window in server.CameraWindowConfiguration.CameraWindows)
                {
                    window.ResetMesh(server.CameraWindowConfiguration.GlobalYaw);
                }
            }
        }
    }
}
