/*
 * Wraps a data object with a reference count and a list of history names. Every constructor starts
 * the count at one; callers add holders with IncRefCountBy and drop them with Release. When
 * Release brings the count to exactly zero, the packet disposes the wrapped data unless its mode
 * is SKIP, then clears and nulls the history list.
 */
using System;
using System.Collections.Generic;
using WorkFlow.Interfaces;

namespace WorkFlow.DataStructures
{
    public class Packet : IPacket
    {


        /// <summary>
        /// Controls whether disposal at zero also disposes the wrapped data (DISPOSABLE) or leaves
        /// that data to its owner (SKIP).
        /// </summary>
        public enum DISPOSE_TYPE
        {
            DISPOSABLE,
            SKIP
        }

        /// <summary>
        /// Every constructor sets this to 1; IncRefCountBy and Release change it only under _lock.
        /// </summary>
        private int _refCount;
        private object _data;
        private string _dataType;
        bool _isDisposed;
        private object _lock = new object();
        List<string> _history;
        DISPOSE_TYPE _disposeType;


        public Packet(object data)
        {
            Init(data, 1, DISPOSE_TYPE.DISPOSABLE, "undefined");
        }

        public Packet(object data, DISPOSE_TYPE dt)
        {
            Init(data, 1, dt, "undefined");
        }

        public Packet(object data, DISPOSE_TYPE dt, string dataType)
        {
            Init(data, 1, dt, dataType);
        }


        /// <summary>
        /// This method is public, so it can also reset an existing packet's data, count, mode and
        /// history.
        /// </summary>
        public void Init(object data, int rcount, DISPOSE_TYPE dt, string dataType)
        {
            _data = data;
            _refCount = rcount;
            _disposeType = dt;
            _isDisposed = false;
            _dataType = dataType;
            _history = new List<string>();
        }

        public object Data()
        {
            return _data;
        }

        public string DataType()
        {
            return _dataType;
        }


        /// <summary>
        /// _isDisposed makes this run only once. In DISPOSABLE mode, data that does not implement
        /// IDisposable is left untouched.
        /// </summary>
        void Dispose(bool disposed)
        {
            if (!_isDisposed)
            {
                switch (this._disposeType)
                {
                    case DISPOSE_TYPE.DISPOSABLE:
                        (_data as IDisposable)?.Dispose();
                        break;
                    case DISPOSE_TYPE.SKIP:
                        break;
                }
                // After this, GetHistory returns null.
                this._history.Clear();
                this._history = null;
                this._isDisposed = true;
            }
        }

        public int RefCount()
        {
            return _refCount;
        }

        public void Release()
        {

            lock (_lock)
            {
                // Example: IncRefCountBy(2) raises a new packet to 3, so the third Release brings
                // the count to 0 and disposes the packet.
                this._refCount--;
                if (this._refCount == 0)
                {
                    Dispose();
                }
            }
        }

        void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void IncRefCountBy(int inc)
        {
            // Taken under _lock, so increments and Release see a consistent count.
            lock (_lock)
            {
                _refCount += inc;
            }
        }

        public void AddHistory(string name)
        {
            _history.Add(name);
        }

        public List<string> GetHistory()
        {
            return _history;
        }
    }

}
