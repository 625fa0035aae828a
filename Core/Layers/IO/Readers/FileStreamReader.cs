/*
 * Wraps a read-only file stream on the settings' connection string that callers open and close
 * explicitly; Stream stays null until Open succeeds.
 */
using System;
using System.IO;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Readers
{
    public class FileStreamReader : BaseReader
    {
        FileStream _stream;
        Object _lock = new Object();

        public FileStreamReader(ILayerIOSettings iooptions)
            : base(iooptions)
        {

        }

        public Stream Stream
        {
            get { return _stream; }
        }

        public virtual void Dispose()
        {
        }

        public virtual bool Open()
        {
            try
            {
                lock (_lock)
                {
                    // FileShare.Read lets others read but not write the file while it is open; a
                    // failed open is logged and Open returns false.
                    _stream = File.Open(ConnectionString, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                return _stream.CanRead;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return false;
        }

        public virtual void Close()
        {
            try
            {
                lock (_lock)
                {
                    // Calling Close before a successful Open throws on the null stream, which is
                    // caught and logged instead of propagated.
                    _stream.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
