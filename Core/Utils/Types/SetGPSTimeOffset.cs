/*
 * Holds three small messages: a GPS time offset in milliseconds, a plain integer GPS offset, and a
 * default longitude and latitude position. None of them has a parameterless constructor, and none
 * of their members carries a ProtoMember number.
 */
using System;
using log4net;
using ProtoBuf;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SetGPSTimeOffset : SerializableObject
    {
        public long OffsetMs { get; set; }

        public SetGPSTimeOffset(long offsetMs)
        {
            this.OffsetMs = offsetMs; 
        }
    }

    [Serializable]
    public class SetGPSOffset
    {
        public int Offset { get; set; }

        public SetGPSOffset(int offset)
        {
            this.Offset = offset;
        }
    }

    [Serializable]
    [ProtoContract]
    public class SetDefaultGPSPosition : SerializableObject
    {
        public double longitude;
        public double latitude;

        /// <summary>
        /// Takes longitude first and latitude second, matching the order of the fields.
        /// </summary>
        public SetDefaultGPSPosition(double lo, double la)
        {
            longitude = lo;
            latitude = la;
        }
    }
}
