/*
 * Hands out exclusive access to a single lazily created Ladybug context. LockContext enters a
 * monitor and returns a handle. Disposing that handle releases the monitor, so each LockContext
 * call must be paired with disposing its handle on the same thread. Dispose takes the same lock
 * before destroying the context.
 */
using System;
using System.Threading;
using Core.Utils.LadyBug;
using ObneNex.Interfaces;

namespace ObneNex.Ladybug
{
    internal class LadybugContextProvider : ILadybugContextProvider, IDisposable
    {
        private IntPtr _ladybugContext = IntPtr.Zero;

        private readonly object _lock = new object();

        public ILadybugContextHandle LockContext()
        {
            Monitor.Enter(_lock);

            if (_ladybugContext == IntPtr.Zero)
            {
                // The context is created on the first lock, while the monitor is held, so two
                // callers cannot both create one.
                var err = Core.Utils.LadyBug.Ladybug.CreateContext(out _ladybugContext);
                if (err != LadybugError.LADYBUG_OK)
                {
                    // The lock is released before throwing, because no handle is returned that
                    // could release it later.
                    Monitor.Exit(_lock);
                    throw new InvalidOperationException("Could not create ladybug context");
                }
            }

            return new LadybugContextHandle(_lock, _ladybugContext);
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Destroying is skipped when no context was ever created.
                if (_ladybugContext != IntPtr.Zero)
                {
                    Core.Utils.LadyBug.Ladybug.DestroyContext(ref _ladybugContext);
                }
            }
        }

        private class LadybugContextHandle : ILadybugContextHandle
        {
            private readonly object _lockObj;
            public IntPtr Context { get; private set; }

            public LadybugContextHandle(object lockObj, IntPtr context)
            {
                _lockObj = lockObj;
                Context = context;
            }

            public void Dispose()
            {
                // Monitor.Exit throws if the calling thread does not hold the lock, so the handle
                // must be disposed on the thread that called LockContext.
                Monitor.Exit(_lockObj);
            }
        }
    }
}
