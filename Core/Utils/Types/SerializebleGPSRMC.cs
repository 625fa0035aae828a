/*
 * Holds one GPS record of the RMC kind: the NMEA text, time, longitude, latitude, speed and
 * course, under protobuf numbers 3 to 8.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleGPSRMC : SerializebleGPS
    {
        #region [--ProtoMembers --]

        [ProtoMember(3)]
        public string NMEA;

        [ProtoMember(4)]
        public DateTime time;

        [ProtoMember(5)]
        public double longitude;

        [ProtoMember(6)]
        public double lattitude;

        [ProtoMember(7)]
        public double speed;

        [ProtoMember(8)]
        public double course;
        #endregion
        

        #region [-- Constructor --]

        /// <summary>
        /// All members keep their defaults, so NMEA is null and every number is 0.
        /// </summary>
        public SerializebleGPSRMC()
        { }
        #endregion
    }
}
