/*
 * Holds three virtual-camera messages: a request with no data that marks an ID as a virtual
 * camera, a move command with camera ID, pitch, yaw and field of view, and an image type that
 * carries its pitch, yaw and field of view.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SetIDAsVirtualCam : SerializableObject
    {
        #region [-- Constructor --]

        public SetIDAsVirtualCam()
        { }

        #endregion
    }

    [Serializable]
    [ProtoContract]
    public class MoveVirtualCam : SerializableObject
    {
        public int camID;
        /// <summary>
        /// Here pitch and yaw are whole numbers, while SerializebleVirtualCamImage stores them as
        /// floats.
        /// </summary>
        public int pitch;
        public int yaw;
        public float fov;

        #region [-- Constructor --]

        public MoveVirtualCam()
        { }

        #endregion
    }

    [Serializable]
    [ProtoContract]
    public class SerializebleVirtualCamImage : SerializebleImage
    {
        /// <summary>
        /// Numbers 1 to 3 only need to be unique within this class, apart from those used by the
        /// base image type.
        /// </summary>
        [ProtoMember(1)]
        public float pitch { get; set; }

        [ProtoMember(2)]
        public float yaw { get; set; }

        [ProtoMember(3)]
        public float fov { get; set; }

        public SerializebleVirtualCamImage()
        {
            // Sets the inherited type string to "VirtualCam", the same text as
            // CameraTypes.VIRTUALCAM.
            type = "VirtualCam";
        }
    }
}
