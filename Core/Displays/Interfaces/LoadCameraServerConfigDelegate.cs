/*
 * Declares a callback signature that receives a CameraServerConfiguration to load.
 */
using Core.Models.Types;

namespace Core.Displays.Interfaces {
    public delegate void LoadCameraServerConfigDelegate(CameraServerConfiguration csc);
}
