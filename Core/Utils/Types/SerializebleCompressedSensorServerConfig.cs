/*
 * Carries a sensor server configuration as a byte array, with a save flag, under protobuf numbers
 * 2 and 3.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleCompressedSensorServerConfig : SerializableObject
    {
        [ProtoMember(2)]
        public byte[] msByteArray;

        [ProtoMember(3)]
        public bool save;
    }
}
