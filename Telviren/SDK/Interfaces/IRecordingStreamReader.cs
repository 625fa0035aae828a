using System;
using Telviren.SDK.Interfaces.Messages;

namespace Telviren.SDK.Interfaces
{
    /// <summary>
    /// Reads the messages of a recording stream in order.
    /// </summary>
    public interface IRecordingStreamReader : IDisposable
    {
        /// <summary>
        /// The next message, or null at the end of the stream.
        /// </summary>
        IMessage ReadNext();
    }
}
