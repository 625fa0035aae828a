/*
 * Holds one decoded GPS fix: the NMEA sentence text plus time, position, heading, quality,
 * satellite count, roll and pitch.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleGPSInfo : SerializebleGPS
    {
        #region [--ProtoMembers --]

        /// <summary>
        /// These numbers only need to be unique within this class; the include tags 40 to 42 belong
        /// to the base type.
        /// </summary>
        [ProtoMember(3)]
        public string NMEA;

        [ProtoMember(4)]
        public DateTime time;

        [ProtoMember(5)]
        public double longtitude;

        [ProtoMember(6)]
        public double lattitude;

        [ProtoMember(7)]
        public double altitude;

        [ProtoMember(8)]
        public double heading;

        [ProtoMember(9)]
        public double quality;

        /// <summary>
        /// Stored as a byte, so the satellite count is limited to the range 0 to 255.
        /// </summary>
        [ProtoMember(10)]
        public byte numberOfSatallites;

        [ProtoMember(11)]
        public double roll;

        [ProtoMember(12)]
        public double pitch;

        #endregion
    }
}
