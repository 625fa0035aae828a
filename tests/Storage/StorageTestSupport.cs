/*
 * Support for the storage tests: a Ladybug context provider that creates one context on the first
 * lock and serializes its use with a monitor, plus helpers that make unique temporary folders and
 * write protobuf recording streams with their index files.
 */
using System;
using System.IO;
using System.Threading;
using Core.Utils.LadyBug;
using ObneNex.Interfaces;
using ProtoBuf;
using Telviren.SDK.Data.FileFormat;

namespace Tests.Storage
{
    /// <summary>
    /// One Ladybug context of the stand-in SDK, locked by one caller at a time, as ObneNex's own
    /// provider hands it out.
    /// </summary>
    internal sealed class TestLadybugContextProvider : ILadybugContextProvider
    {
        private readonly object _lock = new object();
        private IntPtr _context;

        public ILadybugContextHandle LockContext()
        {
            // The monitor stays held until the returned handle is disposed, and Monitor.Exit
            // requires the same thread, so callers must dispose the handle on the thread that
            // locked.
            Monitor.Enter(_lock);
            // The context is created only once, under the lock, and later callers reuse it.
            if (_context == IntPtr.Zero)
                Ladybug.CreateContext(out _context);
            return new Handle(_lock, _context);
        }

        public void Dispose()
        {
            Ladybug.DestroyContext(ref _context);
        }

        private sealed class Handle : ILadybugContextHandle
        {
            private readonly object _lock;

            public Handle(object lockObject, IntPtr context)
            {
                _lock = lockObject;
                Context = context;
            }

            public IntPtr Context { get; private set; }

            public void Dispose()
            {
                Monitor.Exit(_lock);
            }
        }
    }

    internal static class StorageFiles
    {
        public static string NewFolder()
        {
            // A GUID in N format gives each call a fresh folder, so tests never share files.
            var dir = Path.Combine(Path.GetTempPath(), "storage-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes a protobuf recording stream (name.dat, length-prefixed messages) and its index
        /// file name.idx.
        /// </summary>
        public static void WriteStream(string path, params Message[] messages)
        {
            using (var file = File.Create(path))
            {
                foreach (var message in messages)
                    Serializer.SerializeWithLengthPrefix(file, message, PrefixStyle.Fixed32);
            }
            File.WriteAllBytes(Path.ChangeExtension(path, ".idx"), new byte[0]);
        }
    }
}
