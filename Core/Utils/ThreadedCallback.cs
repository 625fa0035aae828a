/*
 * Queues packets from callers and passes them to a callback on one background thread, together
 * with the stored cam id. AddPacket enqueues under a lock and signals an event; the worker wakes
 * and dequeues only while the queue holds more than BufferCount items, so that many packets are
 * always held back. The thread is created once in the constructor, so Start can run only once.
 * Stop ends the worker loop, and Dispose also clears the queue and waits for the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Core.Utils
{
    public class ThreadedCallback<CAM, TYPE> : IDisposable
    {

        public delegate void NewPacket( CAM id, TYPE pck );

        private CAM _camId;
        private Thread _thread;
        private NewPacket _callback;

        /// <summary>
        /// Number of packets left queued. With 3, a fifth packet makes the count 5, and the worker
        /// delivers two packets, leaving 3.
        /// </summary>
        private int _bufferCount = 3;
        /// <summary>
        /// Once the queue holds more than this, it is emptied before the next packet is added. With
        /// 12, the count goes from 13 to 1.
        /// </summary>
        private int _maxBufferCount = 12;

        private ManualResetEvent _decodeReset = new ManualResetEvent( false );
        private Queue<TYPE> _packets = new Queue<TYPE>();
        private object _lockObject = new object();

        private bool _running = true;
        private bool _active = true;

        public ThreadedCallback()
        {
            init();
        }

        private void init()
        {
            _thread = new Thread( DecodeThread );
        }

        public int MaxBufferCount
        {
            get
            { return _maxBufferCount; }
            set
            {
                // A negative value removes the limit.
                if ( value < 0 )
                    _maxBufferCount = int.MaxValue;
                else
                    _maxBufferCount = value;
            }
        }

        public int BufferCount
        {
            get
            {
                return _bufferCount;
            }
            set
            {
                _bufferCount = value;
            }
        }

        public void setCamId( CAM id )
        {
            _camId = id;
        }

        public void AddPacket( TYPE pck )
        {
            if ( _active )
            {
                lock ( _lockObject )
                {
                    if ( _packets.Count > _maxBufferCount )
                    {
                        _packets.Clear();
                    }
                    _packets.Enqueue( pck );
                    _decodeReset.Set();
                }
            }
        }

        public void SetCallback( NewPacket cllbck )
        {
            _callback = cllbck;
        }

        public void Start()
        {
            // The name uses the cam id set at the time of Start.
            _thread.Name = "SingleThreadDecoder CAM : (" + _camId + ")";
            _thread.Start();
        }

        public void Start( string name )
        {
            _thread.Name = name + " CAM : (" + _camId + ")";
            _thread.Start();
        }

        private void DecodeThread()
        {
            TYPE pckt;

            while ( _running )
            {
                _decodeReset.WaitOne();
                // Checks _running again so that Stop ends the delivery loop between packets.
                while ( _running && _packets.Count > _bufferCount )
                {
                    lock ( _lockObject )
                    {
                        // Breaks out of the loop if the queue has emptied since the unlocked count
                        // check.
                        if ( _packets.Count == 0 )
                            break;
                        pckt = _packets.Dequeue();
                        _decodeReset.Reset();
                    }

                    // Runs outside the lock so AddPacket is not blocked while the callback works.
                    // Null packets are dropped.
                    if ( pckt != null && _callback != null )
                    {
                        _callback( _camId, pckt );
                    }
                }
            }
        }

        public void Stop()
        {
            lock ( _lockObject )
            {
                _running = false;
                // Sets the event to wake a waiting worker so it sees _running is false and exits.
                _decodeReset.Set();
            }
        }

        public void Pause()
        {
            lock ( _lockObject )
            {
                // Toggles the pause state. While paused, AddPacket drops every packet.
                _active = !_active;
            }
        }

        public void Pause( bool val )
        {
            lock ( _lockObject )
            {
                _active = !val;
            }
        }

        public void Dispose()
        {
            Stop();

            lock ( _lockObject )
            {
                _packets.Clear();
            }

            if ( _thread != null )
            {
                if ( _thread.IsAlive )
                {
                    // Blocks until the worker leaves its loop, which includes finishing any
                    // callback in progress.
                    _thread.Join();
                }
            }
        }

    }
}
