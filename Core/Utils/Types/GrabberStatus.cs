using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    /// <summary>
    /// The Grabber Status class is sent from the grabber. It contains information about the last second of grabbing. 
    /// This is to let the system know of the status of the grabber.
    /// </summary>
    #region [-- GrabberStatus --]

    [Serializable]
    [ProtoContract]
    public class GrabberStatus : GrabberCommand
    {
        #region [--ProtoMembers --]
        /// <summary>
        /// Numbering starts at 2. Tags 2 to 8 fix the wire layout.
        /// </summary>
        [ProtoMember(2)]
        public float fps;

        [ProtoMember(3)]
        public float averageImageSize;

        [ProtoMember(4)]
        public int camID;

        [ProtoMember(5)]
        public int dropped;

        [ProtoMember(6)]
        public int skipped;

        [ProtoMember(7)]
        public DateTime stamp;

        [ProtoMember(8)]
        public int index;
        #endregion



        #region [-- Constructor --]

        /// <summary>
        /// Leaves every field at its default: zeros, and stamp at DateTime.MinValue.
        /// </summary>
        public GrabberStatus()
        { }

        /// <summary>
        /// Sets only camID and fps. The counts, index and stamp stay zero or DateTime.MinValue
        /// until the caller fills them.
        /// </summary>
        public GrabberStatus(int camID, float fps)
        {
            this.camID = camID;
            this.fps = fps;
        }

        #endregion
    }

    #endregion
}
