using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
	/// <summary>
	/// None of these properties carries a ProtoMember tag, so protobuf-net writes none of them.
	/// </summary>
	[Serializable]
	[ProtoContract]
	public class RecordingSummaryConfiguration : SerializableObject
	{
        /// <summary>
        /// All values are free text. Date is not parsed or checked here.
        /// </summary>
        public string Date { get; set; }
        public string Car { get; set; }
        public string Recorder { get; set; }
        public string Client { get; set; }
        public string Location { get; set; }
        public string CameraSettings { get; set; }
        public string Comments { get; set; }
        public string FilePrefix { get; set; }
    }
}
