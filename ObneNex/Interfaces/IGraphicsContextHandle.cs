using System;

namespace ObneNex.Interfaces
{
    /// <summary>
    /// Holds the producer lock of a graphics context until it is disposed.
    /// </summary>
    public interface IGraphicsContextHandle : IDisposable
    {
    }
}
