/*
 * Decodes images from several sources in parallel, one BackgroundWorker per camera, and hands back
 * the decoded jobs. After Reset, each Prepare call either adds an image to the existing Job for
 * the same cam or creates a new Job and a worker. Each Job is bound to the BufferedFFMpegDecoder
 * kept for its key. Decode starts every worker with the job at the same index and blocks until a
 * countdown shared under _lock reaches zero, after which Result returns the jobs. Optional
 * downscaling per key is computed by ScaleLevel2Size from the decoder's initial size and cached in
 * _compress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Threading;
using Core.Utils.Types;
using Core.Utils.Decoding.Interfaces;
using System.Collections.Concurrent;
using Core.Utils.Decoding.Caching;

namespace Core.Utils.Decoding.Decoders
{
    public class SynchronizedBufferedFFMpegDecoderDict<T> : IDecoder<T>, IDisposable
    {

        #region JOB

        /// <summary>
        /// Collects the images of one cam for one decoding round. Every image runs through the same
        /// decoder, so the frame read back through LordeTec is that decoder's latest output, not a
        /// copy kept by the job.
        /// </summary>
        public class Job
        {
            
            public SerializebleImage _si;
            public List<SerializebleImage> _images;
            public BufferedFFMpegDecoder _buffDec;
            public bool _compress;
            public int _level;
            public Size _size;
            
            public Job(SerializebleImage im, bool compress, int level, Size s, BufferedFFMpegDecoder b)
            {
                _images = new List<SerializebleImage>();
                _images.Add(im);
                _compress = compress;
                _level = level;
                _size = s;
                _buffDec = b;
            }
            
            /// <summary>
            /// Returns the cam of the first image, which Prepare matches to find the job for a
            /// camera; it returns -1 only when the list is empty.
            /// </summary>
            public int ID()
            {
                if (_images.Count > 0)
                    return _images[0].cam;
                return -1;
            }

            public void Add(SerializebleImage img)
            {
                 _images.Add(img);
            }

            /// <summary>
            /// Last added image, or null when the list is empty.
            /// </summary>
            public SerializebleImage SerializebleImage()
            {
                if (_images.Count == 0)
                    return null;
                return _images.Last();
            }

            /// <summary>
            /// Asks the decoder for its latest frame on every call, so after decoding it reflects
            /// the image with the highest index.
            /// </summary>
            public LordeTec LordeTec()
            {
                return _buffDec.Last();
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

            public BufferedFFMpegDecoder Decoder()
            {
                return _buffDec;
            }
        }

        #endregion

        private List<Job> _jobs;
        private List<BackgroundWorker> _workers;

        private Dictionary<T, BufferedFFMpegDecoder> _decoders;
        /// <summary>
        /// Per key, the chosen level and the size frames are scaled to, exactly as ScaleLevel2Size
        /// produced them.
        /// </summary>
        private Dictionary<T, Pair<int, Size>> _compress = new Dictionary<T, Pair<int, Size>>(); // level, size
        private int _defaultCompressLevel = 8;
        
        /// <summary>
        /// Countdown of workers still running in the current round; it is decremented under _lock
        /// and the last worker sets _doneDecoding.
        /// </summary>
        private int _nrJobs;
        private AutoResetEvent _doneDecoding;
        private Size _minimumSize;
        private Object _lock = new Object();
        
        #region blanks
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
        #endregion

        public SynchronizedBufferedFFMpegDecoderDict()
        {
            _decoders = new Dictionary<T, BufferedFFMpegDecoder>();
            // With this default, sources at most 800 wide or 600 high are never downscaled (see
            // ScaleLevel2Size).
            _minimumSize = new Size(800, 600);
        }
        
        /// <summary>
        /// _jobs and _workers exist only after this call, so Reset has to run before Prepare and
        /// Decode; each call drops the previous round's jobs.
        /// </summary>
        public void Reset()
        {
            _jobs = new List<Job>();
            _workers = new List<BackgroundWorker>();
        }

        /// <summary>
        /// Stores the level and size that ScaleLevel2Size derives for the key, overwriting any
        /// earlier entry.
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
            Prepare(key, im, false); //dont compress
        }

        public void Prepare(T key, SerializebleImage im, bool compress)
        {
            // Images typed as "Null image" produce no job and no worker.
            if (im.type == "Null image")
                return;
            
            Pair<int, Size> scaleParams;

            if (compress) // LOOKUP 
            {
               if (_compress.ContainsKey(key)) // level is in size already
               {
                   scaleParams = _compress[key];
               }
               else
               {
                   // For a key with no decoder yet, or whose decoder has no initial size, this
                   // stores (1, Size.Empty).
                   SetCompressLevel(key, _defaultCompressLevel);
                   
                   if (_compress.ContainsKey(key))
                   {
                       scaleParams = _compress[key];
                       // An empty size is not cached, so the next compressed Prepare for this key
                       // computes it again once the decoder knows its initial size.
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
                    // A decoder is created only when the image is a SerializebleStream.
                    if (im is SerializebleStream)
                    {
                        BufferedFFMpegDecoder tmp = new BufferedFFMpegDecoder();

                        _decoders.Add(key, tmp);
                    }
                }
                
                {
                    // Images are grouped by cam rather than by key; a match appends the image to
                    // that job and starts no new worker.
                    var jobList = _jobs.Where(JOB => JOB.ID() == im.cam).ToList();
                    if (jobList.Count == 1)
                    {
                        jobList[0].Add(im);
                    }
                    else
                    {
                        // A Job and its worker are added together, keeping _jobs[i] paired with
                        // _workers[i]; compression settings come from the first image of the cam.
                        _jobs.Add(new Job(im, compress, scaleParams.first, scaleParams.second, _decoders[key]));

                        // init worker thread
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.WorkerReportsProgress = false;
                        worker.WorkerSupportsCancellation = false;
                        worker.DoWork += AsyncDecode;
                        _workers.Add(worker);
                    }
                }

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
                // Worker i receives job i, since Prepare grows both lists together.
                _workers[i].RunWorkerAsync(_jobs[i]);
            }
            
            // WaitOne blocks the caller until the last worker signals. Each worker decrements in a
            // finally block, so the wait also returns when a worker throws.
            _doneDecoding.WaitOne();
        }

        private void AsyncDecode(object sender, DoWorkEventArgs e)
        {
            Job job = e.Argument as Job;
            
            try
            {
            if (job != null)
            {
                // Images are decoded in ascending index order, so the decoder's last frame belongs
                // to the highest index.
                foreach (var JOB in job._images.OrderBy(IMG => IMG.index))
                {
                    job._buffDec.Decode(job._size, job._compress, job._level, JOB);
                }
            }
            
            // Without a target size, either from no compression or none being known, the job takes
            // the size of the decoded frame.
            if(job._size == Size.Empty && job.LordeTec() != null)
                job._size = new Size(job.LordeTec().Width, job.LordeTec().Height);
            }
            finally
            {
            lock (_lock)
            {
                // Only the worker that brings the count to zero sets the event, releasing Decode.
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
        /// Example with minimum 800x600: 1920x1080 at level 8 passes 1920 % 32 == 0, giving level 8
        /// and 240x135. For 1000x800, 1000 % 32 and 1000 % 16 are both 8 but 1000 % 8 is 0, giving
        /// level 2 and 500x400.
        /// </summary>
        private Pair<int, Size> ScaleLevel2Size(T key, int level)
        {
            if (!_decoders.ContainsKey(key))
                return new Pair<int, Size>(1, Size.Empty);

            Size initialSize = _decoders[key].InitialSize;

            if (initialSize == Size.Empty)
                return new Pair<int, Size>(1, Size.Empty);

            // A source no larger than the minimum in either dimension keeps level 1 at its own
            // size.
            if (initialSize.Width <= _minimumSize.Width || initialSize.Height <= _minimumSize.Height)
                return new Pair<int, Size>(1, initialSize);

            // Halves the level until the width divides by four times the level, which makes the
            // scaled width a multiple of 4; the loop stops at level 1.
            while (level > 1 && initialSize.Width % (level * 4) != 0)
            {
                level /= 2;
            }

            // Width divides exactly; height is rounded up, so a height of 1081 at level 8 becomes
            // 136.
            return new Pair<int, Size>(level, new Size(initialSize.Width / level, (int) System.Math.Ceiling((double) initialSize.Height / level)));
        }

        /// <summary>
        /// Prints each key and lets its decoder print its own information.
        /// </summary>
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
        /// Disposes each decoder and any key that is IDisposable, then replaces both dictionaries;
        /// the job and worker lists are not touched.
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
            _decoders = new Dictionary<T, BufferedFFMpegDecoder>();
            
            _compress.Clear();
            _compress = new Dictionary<T, Pair<int, Size>>();
        }
    }
}
