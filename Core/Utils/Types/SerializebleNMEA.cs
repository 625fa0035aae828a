/*
 * Extends SerializebleImage with an NMEA sentence and its ID string, under protobuf numbers 10 and
 * 11.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleNMEA : SerializebleImage
    {
        [ProtoMember(10)]
        public string NMEA { get; set; }

        [ProtoMember(11)]
        public string NMEAID { get; set; }

    }
}
