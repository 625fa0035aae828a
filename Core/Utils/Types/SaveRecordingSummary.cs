/*
 * Bundles a save path with a nested recording summary as one serializable message.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    /// <summary>
    /// Pairs a save path with a summary.
    /// </summary>
    [Serializable]
    [ProtoContract(SkipConstructor = true)]
    public class SaveRecordingSummary : SerializableObject
    {
        [ProtoMember(1)]
        public string SavePath { get; set; }
        [ProtoMember(2)]
        public RecordingSummaryConfiguration RecSummary { get; set; }

        /// <summary>
        /// Protobuf-net skips this constructor when deserializing, so both properties then come
        /// only from the stream.
        /// </summary>
        public SaveRecordingSummary(string path, RecordingSummaryConfiguration summary)
        {
            SavePath = path; 
            RecSummary = summary;
        }
    }
}
