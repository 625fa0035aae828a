using Core.Utils.Types;
using System;

namespace Core.Utils.Decoding.Interfaces
{
    /// <summary>
    /// Interface to decode
    /// </summary>
    public interface IDecoder<KEY> : IDisposable
    {
        /// <summary>
        /// Prepare decoding (creates decode job)
        /// </summary>
        void Prepare(KEY key,SerializebleImage im);     
    }
}
