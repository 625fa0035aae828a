/*
 * Wraps a camera server configuration in an in-memory stream together with a save flag.
 */
using System;
using ProtoBuf;
using System.IO;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleCameraServerConfig : SerializableObject
    {
        /// <summary>
        /// Neither field has a ProtoMember number, so protobuf-net writes neither of them.
        /// </summary>
        public MemoryStream ms;
        public bool save;

        #region [-- Constructor --]

        public SerializebleCameraServerConfig()
        {
            // The stream starts out empty and is never null right after construction.
            ms = new MemoryStream();
        }

        #endregion
    }
}
