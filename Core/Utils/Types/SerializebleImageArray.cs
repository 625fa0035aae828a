/*
 * Bundles an array of images with the total number of indexed frames and the index of the current
 * frame.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleImageArray
    {
        #region [-- Members --]

        [ProtoMember(1)]
        public int nrOfIndexedFrames { get; set; }

        [ProtoMember(2)]
        public int currentFrame { get; set; }

        [ProtoMember(3)]
        public SerializebleImage[] images { get; set; }

        #endregion

        #region [-- Constructor --]

        /// <summary>
        /// Private, so outside code has to use the three-argument constructor; protobuf-net can
        /// still use this one when it deserializes.
        /// </summary>
        private SerializebleImageArray()
        {
        }

        public SerializebleImageArray(int totalFrames, int activeFrame, SerializebleImage[] i)
        {
            nrOfIndexedFrames = totalFrames;
            currentFrame = activeFrame;
            // Stores the caller's array reference, not a copy.
            images = i;
        }

        #endregion
    }
}
