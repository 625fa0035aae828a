/*
 * An empty base type for GPS messages; the ProtoInclude tags 40, 41 and 42 let protobuf-net
 * rebuild the right subclass.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    [ProtoInclude(40, typeof(SerializebleGPSInfo))]
    [ProtoInclude(41, typeof(SerializebleRawGPS))]
    [ProtoInclude(42, typeof(SerializebleGPSRMC))]


    public class SerializebleGPS : TelvirenObject
    {

    }
}
