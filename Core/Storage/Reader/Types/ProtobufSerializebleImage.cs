/*
 * Core serializable image extended with a UTC grabber time stamp; SerializableImageFactory clones
 * images that are not streams into it.
 */
using Core.Utils.Types;
using System;

namespace Core.Storage.Reader.Types {
    public class ProtobufSerializebleImage  : Core.Utils.Types.SerializebleImage, IProtobufSerializebleImage  {
        #region IProtobufSerializebleImage realisiation

        /// <summary>
        /// Grabber time stamp (UTC)
        /// </summary>
        public DateTime GrabberStamp {
            get;
            set;
        }

        #endregion

    }
}
