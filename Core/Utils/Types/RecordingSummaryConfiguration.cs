/*
 * Holds free-text descriptive fields for one recording, marked for both .NET binary serialization
 * and protobuf so it can be stored, sent or nested in other messages.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
	[Serializable]
	[ProtoContract]
	public class RecordingSummaryConfiguration : SerializableObject
	{
        /// <summary>
        /// All values are free text. Date is not parsed or checked here.
        /// </summary>
        [ProtoMember(1)]
        public string Date { get; set; }
        [ProtoMember(2)]
        public string Car { get; set; }
        [ProtoMember(3)]
        public string Recorder { get; set; }
        [ProtoMember(4)]
        public string Client { get; set; }
        [ProtoMember(5)]
        public string Location { get; set; }
        [ProtoMember(6)]
        public string CameraSettings { get; set; }
        [ProtoMember(7)]
        public string Comments { get; set; }
        /// <summary>
        /// Protobuf identifies fields by these numbers, so renumbering any of them breaks reading
        /// previously serialized data.
        /// </summary>
        [ProtoMember(8)]
        public string FilePrefix { get; set; }
    }
}
