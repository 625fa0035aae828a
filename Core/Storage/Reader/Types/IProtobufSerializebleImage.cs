using System;

namespace Core.Storage.Reader.Types {
    /// <summary>
    /// Shared by every image type this reader produces, so the UTC stamp can be set without knowing
    /// the concrete type.
    /// </summary>
    public interface IProtobufSerializebleImage {

        /// <summary>
        /// Grabber time stamp (UTC)
        /// </summary>
        DateTime GrabberStamp{ get; set; }
    }
}
