/*
 * Holds raw NMEA characters; the field has no ProtoMember number, so protobuf-net does not write
 * it.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleRawGPS : SerializebleGPS
    {
        public char[] NMEA;

        
    }
}
