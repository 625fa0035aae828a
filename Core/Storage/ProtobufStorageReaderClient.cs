/*
 * Adds no behaviour of its own: the caller chooses the StorageReader, and playback, setup loading
 * and frame handling all come from StorageReaderClient.
 */
namespace Core.Storage
{
    using System.Diagnostics.Contracts;

    using Core.Storage.Reader;

    using ObneNex.Interfaces;

    public class ProtobufStorageReaderClient : StorageReaderClient
    {
        public ProtobufStorageReaderClient(StorageReader reader, ILadybugContextProvider contextProvider, IGraphicsContextProvider graphicsContextProvider)
            : base(reader, contextProvider, graphicsContextProvider)
        {
        }
    }
}
