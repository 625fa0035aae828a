/*
 * Decodes one batch of images at a time, one BackgroundWorker per image, into per-key
 * BufferedBitmapJPGDecoder caches. Reset must run first, because it creates the job and worker
 * lists. Prepare queues at most one job per cam and may attach a scaled target size from a stored
 * per-key level. Decode starts every worker and blocks until a shared counter reaches zero. Result
 * then lists the jobs with their decoded buffers.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Drawing;

using Core.Utils.Types;
using Core.Utils.Decoding.Interfaces;

namespace Core.Utils.Decoding.Decoders
{
	public class SynchronizedBufferedBitmapJPGDecoderDict<T> : IDecoder<T>, IDisposable
	{
        public class Job
        {
            public SerializebleImage     _si;
            public BufferedBitmapJPGDecoder    _buffDec;
            public bool                  _compress;
            public int                   _level;
            public Size                  _size;

            /// <summary>
            /// Captures the image, compress flag, level, target size and decoder for one worker.
            /// Only the size and image reach the decoder, and _size is filled in after decoding
            /// when it was empty.
            /// </summary>
            public Job (SerializebleImage im, bool compress, int level, Size s, BufferedBitmapJPGDecoder b)
            {
                _si = im;
                _compress = compress;
                _level = level;
                _size = s;
                _buffDec = b;
            }

            public SerializebleImage SerializebleImage() { return _si; }
            public LordeTec LordeTec() { return _buffDec.Last(); }
            public bool Compress () { return _compress; }
            public int Level() { return _level; }
            public Size Size() { return _size; }
            public BufferedBitmapJPGDecoder Decoder() { return _buffDec; } 
        }

        private List<Job>                                   _jobs;
        private List<BackgroundWorker>                      _workers;

        //Key decoder
        private Dictionary<T, BufferedBitmapJPGDecoder>     _decoders;
        //Key Scale factor
        private Dictionary<T, Pair<int, Size>>				_compress = new Dictionary<T, Pair<int, Size>>();
        //Key def scale factor
        private int											_defaultCompressLevel = 8;


        /// <summary>
        /// Counts unfinished workers in the current batch, and is decremented under _lock.
        /// </summary>
        private int             _nrJobs;
        private AutoResetEvent  _doneDecoding;
        private object _lock = new object();

        private Size _minimumSize;
        public Size MinimumSize { get { return _minimumSize; } set { _minimumSize=value; } }

        public SynchronizedBufferedBitmapJPGDecoderDict ()
		{
			_decoders = new Dictionary<T, BufferedBitmapJPGDecoder>();
            _minimumSize = new Size(800, 600);
		}

        public void Reset()
        {
            _jobs = new List<Job>();
            _workers = new List<BackgroundWorker>();
        }

		/// <summary>
		/// Recomputes the pair from the key's current initial size and stores it, replacing any
		/// earlier entry.
		/// </summary>
		public void SetCompressLevel(T key, int level)
		{
			var _compressLevelSize = ScaleLevel2Size(key, level);

				if(_compress.ContainsKey(key))
					_compress[key] = new Pair<int, Size>(_compressLevelSize.first, _compressLevelSize.second); 
				else
					_compress.Add(key, new Pair<int, Size>(_compressLevelSize.first, _compressLevelSize.second)); 
		}

        public void Prepare(T key, SerializebleImage im)
        {
            Prepare(key, im, false);
        }

        public void Prepare(T key, SerializebleImage im, bool compress )
		{
			// Images typed "Null image" are skipped, as is any image whose cam already has a job
			// in this batch.
			if (im.type=="Null image")
				return;

			foreach(Job job in _jobs)
				if (job.SerializebleImage().cam == im.cam)
					return;

			Pair<int, Size>	cl;

			if(compress == true)
			{
				if(_compress.ContainsKey(key) == true)
					cl = _compress[key];
				else
				{
					// The first compressed request for a key uses level 8. If no size can be
					// worked out yet, the stored pair is removed so a later call recomputes it.
					// This job still uses level 1 with an empty size.
					SetCompressLevel(key, _defaultCompressLevel);
					if (_compress.ContainsKey (key) == true)
					{
						cl = _compress[key];
						if (cl.second == Size.Empty)
							_compress.Remove(key);
					}
					else
						throw new Exception("Error creating ScaleFactor");
				}
			}
			else
			{
				// Uncompressed jobs use level 1 and an empty size, so the decoder uses its initial
				// size.
				cl = new Pair<int, Size>(1, Size.Empty);
			}

			lock (_decoders) 
			{
				if (!_decoders.ContainsKey (key))
					_decoders.Add (key, new BufferedBitmapJPGDecoder());

				// The job and its worker are appended together, so worker i always runs job i.
				_jobs.Add (new Job(im, compress, cl.first, cl.second, _decoders[key]));

				var backgroundWorker = new BackgroundWorker();
				backgroundWorker.WorkerReportsProgress = false;
				backgroundWorker.WorkerSupportsCancellation = false;
				backgroundWorker.DoWork += new DoWorkEventHandler(AsyncDecode);
				_workers.Add (backgroundWorker);
			}
		}

        public void Decode()
		{
			_nrJobs = _jobs.Count; 

            if (_nrJobs == 0)
                return;

            // A fresh event is made per batch. Decode returns at once when nothing was prepared.
            _doneDecoding = new AutoResetEvent (false);

			for (int i = 0; i != _workers.Count; i++ )
				_workers[i].RunWorkerAsync(_jobs[i]);

			_doneDecoding.WaitOne();
        }

        private void AsyncDecode(object sender, DoWorkEventArgs e)
        {
            Job job = e.Argument as Job;

            try
            {

            if (job != null)
            {
				job._buffDec.Decode(job._size, job._si);
            }

			// An empty job size is filled from the decoded buffer's dimensions.
			if( job._size == Size.Empty && job.LordeTec() != null)
             job._size =  new Size (job.LordeTec().Width, job.LordeTec().Height);               

            }
            finally
            {
                // BackgroundWorker captures exceptions thrown in DoWork. The finally block makes
                // sure every worker, failed or not, counts down, so Decode does not wait forever.
                lock (_lock)
                {
                    if (--_nrJobs == 0)
                        _doneDecoding.Set();
                }
            }
        }

        public List<Job> Result()
        {
            return _jobs;
        }

		/// <summary>
		/// Returns (level, scaled size). Unknown keys and decoders without an initial size give (1,
		/// empty), and images at or below the minimum in either dimension give (1, full size).
		/// </summary>
		private Pair<int, Size>  ScaleLevel2Size (T key, int level)
        {
			if (_decoders.ContainsKey (key) == false)
				return new Pair<int, Size>(1, Size.Empty);

            Size s = _decoders[key].InitialSize;

            if (s == Size.Empty)
                return new Pair<int, Size>(1, Size.Empty);

            //smallest image size
            if (s.Width <= _minimumSize.Width || s.Height <= _minimumSize.Height)
                return new Pair<int, Size>(1, s);

            //make sure that the width is divisable with 4
            while (s.Width % (level * 4) != 0 && level > 1)
                level /= 2;

            // The level is halved until the width divides by level × 4; the height is rounded up.
            // For example, 1920x1080 at level 8 gives 1920 % 32 = 0, so 240x135. For 1000 wide,
            // level 8 drops to 2, so 500 wide.
            return new Pair<int, Size>(level, new Size(s.Width / level, (int)System.Math.Ceiling((double)s.Height / level)));

        }

        public void Info()
        {
            foreach (KeyValuePair<T, BufferedBitmapJPGDecoder> o in _decoders)
            {
                Console.WriteLine("");
                Console.WriteLine("Decoder [ " + o.Key.ToString() + " ]");
                o.Value.Info();
            }
        }

        /// <summary>
        /// Disposes every decoder and any disposable key, then clears the scale map. The job and
        /// worker lists are left as they are.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<T, BufferedBitmapJPGDecoder> value in _decoders)
            {
                value.Value.Dispose();

                IDisposable dispoableValue        = value.Key as IDisposable;

                if (dispoableValue != null)
                    dispoableValue.Dispose();
            }

            _decoders.Clear();
            _decoders = new Dictionary<T, BufferedBitmapJPGDecoder>();

            _compress.Clear();
            _compress = new Dictionary<T, Pair<int, Size>>(); 
        }

	}
}
