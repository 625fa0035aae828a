using System.IO;
using ProtoBuf;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// Opens recording streams.
    /// </summary>
    public static class RecordingStreamsFactory
    {
        public static ProtobufRecordingStream GetProtobufRecordingStream(string path)
        {
            return new ProtobufRecordingStream(path);
        }
    }

    /// <summary>
    /// A protobuf recording stream: a *.dat file of messages, each written by protobuf-net with a
    /// fixed 32 bit length prefix.
    /// </summary>
    public class ProtobufRecordingStream
    {
        public string Path { get; private set; }

        public ProtobufRecordingStream(string path)
        {
            Path = path;
        }

        public ProtobufRecordingStreamReader CreateReader()
        {
            return new ProtobufRecordingStreamReader(File.Open(Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }
    }

    /// <summary>
    /// Reads the messages of a stream in order. Position is the offset of the next message, so a
    /// message can be read again later by setting it back.
    /// </summary>
    public class ProtobufRecordingStreamReader : IRecordingStreamReader
    {
        private readonly Stream _stream;

        public ProtobufRecordingStreamReader(Stream stream)
        {
            _stream = stream;
        }

        public long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }

        public IMessage ReadNext()
        {
            if (_stream.Position >= _stream.Length)
                return null;
            return Serializer.DeserializeWithLengthPrefix<Message>(_stream, PrefixStyle.Fixed32);
        }

        public void Dispose()
        {
            _stream.Dispose();
        }
    }
}
