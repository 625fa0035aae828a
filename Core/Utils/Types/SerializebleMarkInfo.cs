/*
 * Pairs a GPS fix with an icon name to form a mark; gpsMarker stays null unless it is assigned.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class SerializebleMarkInfo : TelvirenObject
    {
        #region [--ProtoMembers --]

        [ProtoMember(3)]
        public SerializebleGPSInfo gpsMarker;

        [ProtoMember(4)]
        public string iconName;
        #endregion
        
    }
}
