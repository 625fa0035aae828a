/*
 * Decodes one image per camera in parallel for each round, each on its own BackgroundWorker, and
 * returns the jobs together with their frames. After Reset, each Prepare call adds a Job bound to
 * the BufferedJPGDecoder for its key, plus a matching worker, unless a job for that cam already
 * exists. Decode starts worker i with job i and blocks until a countdown shared under _lock
 * reaches zero. Per-key downscaling is computed by ScaleLevel2Size from the decoder's initial size
 * and cached in _compress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using Core.Utils.Types;
using Core.Utils.Decoding.Interfaces;
namespace Core.Utils.Decoding.Decoders
{
    public class SynchronizedBufferedJPGDecoderDict<T> : IDecoder<T>, IDisposable
    {
        /// <summary>
        /// Holds one image, its scaling settings and the decoder shared by its key; after decoding
        /// it also holds its frame in _frame.
        /// </summary>
        public class Job
        {
            
            public SerializebleImage _si;
            public BufferedJPGDecoder _buffDec;
            public bool _compress;
            public int _level;
            public Size _size;
            /// <summary>
            /// Set by AsyncDecode and null until the job has been decoded.
            /// </summary>
            public LordeTec _frame;
            
            public Job(SerializebleImage im, bool compress, int level, Size s, BufferedJPGDecoder b)
            {
                _si = im;
                _compress = compress;
                _level = level;
                _size = s;
                _buffDec = b;
            }
            
            public SerializebleImage SerializebleImage()
            {
                return _si;
            }

            public LordeTec LordeTec()
            {
                return _frame;
            }
            
            public bool Compress()
            {
                return _compress;
            }

            public int Level()
            {
                return _level;
            }

            public Size Size()
            {
                return _size;
            }

            public BufferedJPGDecoder Decoder()
            {
                return _buffDec;
            }
        }
        private List<Job> _jobs;
        private List<BackgroundWorker> _workers;
        private Dictionary<T, BufferedJPGDecoder> _decoders;
        /// <summary>
        /// Per key, the level and target size exactly as ScaleLevel2Size produced them.
        /// </summary>
        private Dictionary<T, Pair<int, Size>> _compress = new Dictionary<T, Pair<int, Size>>(); // level, size
        private int _defaultCompressLevel = 8;
        
        /// <summary>
        /// Number of workers still running in the current round; it is changed only under _lock.
        /// </summary>
        private int _nrJobs;
        private AutoResetEvent _doneDecoding;
        private Size _minimumSize;
        private Object _lock = new Object();

        public Size MinimumSize
        {
            get
            {
                return _minimumSize;
            }

            set
            {
                _minimumSize = value;
            }
        }

        public SynchronizedBufferedJPGDecoderDict()
        {
            _decoders = new Dictionary<T, BufferedJPGDecoder>();
            // With this default, sources at most 800 wide or 600 high are not downscaled.
            _minimumSize = new Size(800, 600);
        }
        
        /// <summary>
        /// Creates the job and worker lists that Prepare and Decode rely on; each call starts a new
        /// round and drops the previous jobs.
        /// </summary>
        public void Reset()
        {
            _jobs = new List<Job>();
            _workers = new List<BackgroundWorker>();
        }

        /// <summary>
        /// Stores the level and size derived for the key, replacing any earlier entry.
        /// </summary>
        public void SetCompressLevel(T key, int level)
        {
            Pair<int, Size> scaleParams = ScaleLevel2Size(key, level);

            if (_compress.ContainsKey(key))
            {
                _compress[key] = new Pair<int, Size>(scaleParams.first, scaleParams.second);
            }
            else
            {
                _compress.Add(key, new Pair<int, Size>(scaleParams.first, scaleParams.second));
            }
        }

        public void Prepare(T key, SerializebleImage im)
        {
            Prepare(key, im, false);
        }
        
        public void Prepare(T key, SerializebleImage im, bool compress)
        {
            if (im.type == "Null image")
                return;

            // Only the first image of each cam in a round is kept; later images for that cam are
            // ignored.
            foreach (var job in _jobs)
            {
                if (job.SerializebleImage().cam == im.cam)
                    return;
            }

            Pair<int, Size> scaleParams;

            if (compress) // LOOKUP 
            {
                if (_compress.ContainsKey(key)) // level is in size already
                {
                    scaleParams = _compress[key];
                }
                else
                {
                    // Before the key has a decoder with a known initial size, this yields (1,
                    // Size.Empty).
                    SetCompressLevel(key, _defaultCompressLevel);

                    if (_compress.ContainsKey(key))
                    {
                        scaleParams = _compress[key];
                        // An empty size is not cached, so a later compressed Prepare computes the
                        // scale again.
                        if (scaleParams.second == Size.Empty)
                            _compress.Remove(key);
                    }
                    else
                    {
                        throw new Exception("Error creating ScaleFactor");
                    }
                }
            }
            else // do not compress
            {
                scaleParams = new Pair<int, Size>(1, Size.Empty);
            }

            lock (_decoders)
            {
                if (!_decoders.ContainsKey(key))
                {
                    // Jobs with the same key but different cams share this decoder, which is why
                    // AsyncDecode locks it.
                    _decoders.Add(key, new BufferedJPGDecoder());
                }

                // Every accepted image gets its own job and worker, keeping _jobs[i] paired with
                // _workers[i].
                _jobs.Add(new Job(im, compress, scaleParams.first, scaleParams.second, _decoders[key]));


                // init worker thread
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = false;
                worker.WorkerSupportsCancellation = false;
                worker.DoWork += AsyncDecode;
                _workers.Add(worker);

            }
        }

        #region Decoding

        // decodes the image from disk if needed
        public void Decode()
        {
            // Each worker decrements this count once, so it has to equal the number of workers
            // started.
            _nrJobs = _jobs.Count;

            if (_nrJobs == 0)
            return;

            _doneDecoding = new AutoResetEvent(false);
            
            // decode with each decoder on a separate thread
            for (int i = 0; i != _workers.Count; ++i)
            {
                // Worker i runs job i.
                _workers[i].RunWorkerAsync(_jobs[i]);
            }
            
            // Blocks until the last worker signals; the decrement sits in finally, so a worker
            // that throws still counts.
            _doneDecoding.WaitOne();
        }

        private void AsyncDecode(object sender, DoWorkEventArgs e)
        {
            Job job = e.Argument as Job;
            
            try
            {
                // Each job decodes its single image. Jobs that share a key also share one decoder,
                // so the decoder is held while a job decodes and takes its frame.
                if (job != null)
                {
                    lock (job._buffDec)
                    {
                        job._buffDec.Decode(job._size, job._compress, job._level, job._si);
                        job._frame = job._buffDec.Last();
                        // A frame of the same size lands in the same buffer, so a job that
                        // shares its decoder keeps a copy of its own frame.
                        if (job._frame != null && job._frame.Data != null && _jobs.Exists(j => j != job && j._buffDec == job._buffDec))
                            job._frame = new LordeTec { Width = job._frame.Width, Height = job._frame.Height, Stride = job._frame.Stride, Format = job._frame.Format, BytesPerChannel = job._frame.BytesPerChannel, Data = (byte[])job._frame.Data.Clone() };
                    }
                }

                // Without a target size, the job takes the decoded frame's own size.
                if (job._size == Size.Empty && job.LordeTec() != null)
                    job._size = new Size(job.LordeTec().Width, job.LordeTec().Height);
            }
            finally
            {
                lock (_lock)
                {

                    // Only the worker that brings the count to zero releases Decode.
                    if (--_nrJobs == 0)
                        _doneDecoding.Set();
                }
            }

        }
        
        #endregion
        
        public List<Job> Result()
        {
            return _jobs;
        }

        /// <summary>
        /// Example: with the 800x600 minimum, 1920x1080 at level 8 gives level 8 and 240x135, since
        /// 1920 is a multiple of 32.
        /// </summary>
        private Pair<int, Size> ScaleLevel2Size(T key, int level)
        {
            if (!_decoders.ContainsKey(key))
            return new Pair<int, Size>(1, Size.Empty);

            Size initialSize = _decoders[key].InitialSize;

            if (initialSize == Size.Empty)
            return new Pair<int, Size>(1, Size.Empty);

            if (initialSize.Width <= _minimumSize.Width || initialSize.Height <= _minimumSize.Height)
            return new Pair<int, Size>(1, initialSize);

            // Halves the level until the width divides by four times it, making the scaled width a
            // multiple of 4; for example, width 1000 takes the level from 8 to 4 to 2.
            while (level > 1 && initialSize.Width % (level * 4) != 0)
            {
            level /= 2;
            }

            // Height is rounded up, so a height of 1081 at level 8 becomes 136.
            return new Pair<int, Size>(level, new Size(initialSize.Width / level, (int) System.Math.Ceiling((double) initialSize.Height / level)));
        }
        
        public void Info()
        {
            foreach (var DEC in _decoders)
            {
                Console.WriteLine("");
                Console.WriteLine("Decoder [ " + DEC.Key.ToString() + " ]");
                DEC.Value.Info();
            }
        }
        
        /// <summary>
        /// Disposes every decoder and any key that is IDisposable, then continues with empty
        /// dictionaries.
        /// </summary>
        public void Dispose()
        {
            var it = _decoders.GetEnumerator();
            while (it.MoveNext())
            {
                it.Current.Value.Dispose();
                
                var kk = it.Current.Key as IDisposable;
                if (kk != null)
                    kk.Dispose();
            }
            
            _decoders.Clear();
            _decoders = new Dictionary<T, BufferedJPGDecoder>();
            
            _compress.Clear();
            _compress = new Dictionary<T, Pair<int, Size>>();
        }
    }
}
