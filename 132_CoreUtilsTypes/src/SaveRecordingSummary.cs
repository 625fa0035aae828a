using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    /// <summary>
    /// Pairs a save path with a summary. Neither property is tagged for protobuf-net.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SaveRecordingSummary : SerializableObject
    {
        public string SavePath { get; set; }
        public RecordingSummaryConfiguration RecSummary { get; set; }

        public SaveRecordingSummary(string path, RecordingSummaryConfiguration summary)
        {
            SavePath = path; 
            RecSummary = summary;
        }
    }
}
