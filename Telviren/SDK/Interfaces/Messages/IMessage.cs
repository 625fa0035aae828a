using System.Collections.Generic;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Telviren.SDK.Interfaces.Messages
{
    /// <summary>
    /// One record of a recording stream: where and when it was taken (coordinates), and what it
    /// holds (sensor readings, events, media data).
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// The device that produced the message.
        /// </summary>
        string SourceId { get; }

        /// <summary>
        /// Time and position coordinates, such as IUTCTimeCoordinate and IGeographicCoordinate.
        /// </summary>
        IEnumerable<object> Coordinates { get; }

        /// <summary>
        /// Events such as IGenericEvent.
        /// </summary>
        IEnumerable<object> Events { get; }

        /// <summary>
        /// Media data such as IVideo.
        /// </summary>
        IEnumerable<object> Data { get; }

        /// <summary>
        /// Sensor readings; null when the message holds none.
        /// </summary>
        IList<ISensor> Sensors { get; }
    }
}
