// Stand-in for Emgu CV 2.x (Emgu.Util): disposable base classes. An "unmanaged" object's Ptr is a
// handle that CvInvoke turns back into the managed object; no native memory is involved.
using System;
using System.Collections.Generic;

namespace Emgu.Util
{
    /// <summary>
    /// An object whose resources are released by Dispose or, failing that, by the finalizer.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// Releases the object's resources; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases what the object holds; called once.
        /// </summary>
        protected abstract void DisposeObject();

        private void Release()
        {
            if (!_disposed)
            {
                _disposed = true;
                DisposeObject();
            }
        }

        ~DisposableObject()
        {
            Release();
        }
    }

    /// <summary>
    /// An object that can be handed to <see cref="Emgu.CV.CvInvoke"/> as an IntPtr.
    /// </summary>
    public abstract class UnmanagedObject : DisposableObject
    {
        private static readonly Dictionary<long, WeakReference> Live = new Dictionary<long, WeakReference>();
        private static long _lastId = 0x10000;
        private long _id;

        /// <summary>
        /// The handle of this object, valid while the object is alive and not disposed.
        /// </summary>
        public IntPtr Ptr
        {
            get
            {
                lock (Live)
                {
                    if (_id == 0)
                    {
                        _lastId += 16;
                        _id = _lastId;
                        Live[_id] = new WeakReference(this);
                    }
                }
                return new IntPtr(_id);
            }
        }

        /// <summary>
        /// The object's handle (IntPtr.Zero for null).
        /// </summary>
        public static implicit operator IntPtr(UnmanagedObject obj)
        {
            return obj == null ? IntPtr.Zero : obj.Ptr;
        }

        /// <summary>
        /// The live object that a handle refers to.
        /// </summary>
        internal static object FromPtr(IntPtr ptr)
        {
            lock (Live)
            {
                WeakReference w;
                object target;
                if (Live.TryGetValue(ptr.ToInt64(), out w) && (target = w.Target) != null)
                {
                    return target;
                }
            }
            throw new ArgumentException("The pointer does not refer to a live Emgu CV object.");
        }

        /// <summary>
        /// Forgets the handle.
        /// </summary>
        protected override void DisposeObject()
        {
            lock (Live)
            {
                Live.Remove(_id);
            }
        }
    }
}

namespace Emgu.Util.TypeEnum
{
    // The project names this namespace in using lines only.
    internal static class NamespaceMarker
    {
    }
}
