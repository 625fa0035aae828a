/*
 * Queues image decode jobs per key and runs actions in parallel on the thread pool. Prepare
 * creates at most one BufferedBitmapJPGDecoder per key and records a Job plus an action that
 * decodes it with that decoder, so jobs with the same key share one decoder and its buffers.
 * Result hands back the queued jobs, and Reset clears the jobs and actions between batches while
 * keeping the decoders.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Drawing;

using Core.Utils.Types;
using Core.Utils.Decoding.Interfaces;

namespace Core.Utils.Decoding.Decoders
{
    public class Job
    {
        public SerializebleImage     im;
        public Size                  size;
        public BufferedBitmapJPGDecoder        decoder;

        /// <summary>
        /// Read at call time, so this is the decoder's latest result, which for a shared key may
        /// come from a later job.
        /// </summary>
        public LordeTec   LordeTec() { return decoder.Last(); }
        public SerializebleImage SerializebleImage() { return im; }


        public Job(SerializebleImage img, Size s, BufferedBitmapJPGDecoder dec)
        {
            im = img;
            size = s;
            decoder = dec;
        }
    }


    public class ParallelProcessor
    {
        public delegate void Method();

        /// <summary>
        /// Runs every action on the thread pool and blocks until all of them have signalled.
        /// An exception from any action is passed on to the caller once all actions have finished.
        /// </summary>
        public static void ExecuteParallel(params Action[] action)
        {
            // With no actions, nothing is queued or waited on and the call returns at once.
            ManualResetEvent[] resetEvents = new ManualResetEvent[action.Length];
            Exception error = null;

            for (int taskNo = 0; taskNo < action.Length; taskNo++)
            {
                resetEvents[taskNo] = new ManualResetEvent(false);

                ThreadPool.QueueUserWorkItem(new WaitCallback((index) =>
            {
                int i = (int)index;
                try
                {
                    action[i].Invoke();
                }
                catch (Exception ex)
                {
                    // Only the first exception is kept; later ones from other actions are dropped.
                    Interlocked.CompareExchange(ref error, ex, null);
                }
                finally
                {
                    resetEvents[i].Set();
                }

            }), taskNo);
            }

            // Wait for all worker threads to return
            foreach (ManualResetEvent resetEvent in resetEvents)
                resetEvent.WaitOne();

            if (error != null)
                throw new InvalidOperationException("A parallel action failed.", error);

        }
    }

    /// <summary>
    /// Builds jobs and actions per key, one decoder for each key.
    /// </summary>
    public class MultithreadedMulticoreJPGDecoder<T> :  IDecoder<T>, IDisposable
    {
        private List<Action>        _actions;
        private List<Job>		    _jobs;
        //Key decoder
        private Dictionary<T, BufferedBitmapJPGDecoder>   _decoders;
        private int                 _numCores = 1;

        public MultithreadedMulticoreJPGDecoder()
        {
            _numCores = System.Environment.ProcessorCount;
            _decoders = new Dictionary<T, BufferedBitmapJPGDecoder>();
            _actions = new List<Action>();
            _jobs = new List<Job>();
        }

        /// <summary>
        /// Each call overwrites the shared decoder's last result for that key.
        /// </summary>
        public void Decode(Job j)
        {
            j.decoder.Decode(j.size, j.im);
        }

        public void Decode()
        {
        }

        public void Reset()
        {
            _actions.Clear();
            _jobs.Clear ();
        }

        public void Prepare(T key, SerializebleImage im)
        {

            // The lock covers the dictionary lookup and both list appends, so concurrent Prepare
            // calls cannot corrupt them.
            lock (_decoders)
            {

                if (!_decoders.ContainsKey(key))
                    _decoders.Add(key, new BufferedBitmapJPGDecoder());


                // An empty size makes the decoder reuse the size of its first decoded image.
                Job j = new Job(im, new Size(0,0), _decoders[key]);

                _jobs.Add(j);
                // Each action captures its own job, which is local to this call.
                _actions.Add(() => { Decode(j); } );

            }
        }

        public void Dispose()
        {
            // Keys that implement IDisposable are disposed along with their decoders.
            foreach (KeyValuePair<T, BufferedBitmapJPGDecoder> value in _decoders)
            {
                value.Value.Dispose();

                IDisposable dispoableValue = value.Key as IDisposable;

                if (dispoableValue != null)
                    dispoableValue.Dispose();
            }

            _decoders.Clear();
            // A fresh dictionary lets Prepare be called again after disposal, creating new
            // decoders.
            _decoders = new Dictionary<T, BufferedBitmapJPGDecoder>();
        }
        public List<Job> Result()
        {
            return _jobs;
        }
    }
}
