/*
 * Declares the handler signature for camera-window click events, taking the sender and a
 * CameraWindowClickInfo argument.
 */
using Core.Models.Interfaces;
using Core.Models.Types;
using Core.Utils.Types;
using OpenTK;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    public delegate void CameraWindowClickDelegate(object sender, CameraWindowClickInfo i);
}
