using System;

namespace Telviren.SDK.Interfaces.Messages.Coordinates
{
    /// <summary>
    /// The UTC time at which a message was grabbed.
    /// </summary>
    public interface IUTCTimeCoordinate
    {
        DateTime UtcDateTime { get; }
    }
}
