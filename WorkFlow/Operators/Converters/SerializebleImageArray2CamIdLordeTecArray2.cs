/*
 * Decodes each camera's JPEG frame on the thread pool into one image per camera and returns
 * camera-id/image pairs; during forward or reverse playback of large images, it decodes at a
 * reduced scale. Work gives each non-null image a work item with its scale choice, creates a JPEG
 * decoder for each new camera id, queues DoUnpack, and spins until the shared threads counter is
 * back at zero. DoUnpack decodes into a cached buffer keyed by camera and size when one exists;
 * otherwise it decodes into a new image and records that size. _initialSize holds each camera's
 * full size from its first decode, and _requestSize holds the size expected at the current scale;
 * access to both is guarded by locking on this. PlayModeChanged, subscribed through Set, picks the
 * compression mode and flags the scale to be recomputed on the next Work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using System.Threading;
using System.Drawing;
using Core.Utils.JPEG;
using WorkFlow.Operators.Interfaces;
using Core.Storage;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace WorkFlow.Operators.Converters
{
    public class SerializebleImageArray2CamIdLordeTecArray2 : BaseOperator, IAmResettable, IStorageClientOperator, IOperatorModifiable {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(SerializebleImageArray2CamIdLordeTecArray2));

        private enum COMPRESS{TRUE, FALSE};
        /// <summary>
        /// Per camera, one reusable output image for each decoded size. The images in a result are
        /// these buffers, so a later frame decoded at the same size overwrites them.
        /// </summary>
        private Dictionary<int, Dictionary<Size, LordeTec>> _bufferCache = new Dictionary<int, Dictionary<Size, LordeTec>>();
        /// <summary>
        /// Size the next decode of each camera is expected to produce, used as the key into
        /// _bufferCache: the full size when not compressing, the scaled size from AdjustScaleFactor
        /// otherwise.
        /// </summary>
        private Dictionary<int, Size> _requestSize = new Dictionary<int, Size>();
        private Dictionary<int, Size> _initialSize = new Dictionary<int, Size>();

        private SerializebleImageArray _si;
        private Dictionary<int, JPEG> _decoders = new Dictionary<int,JPEG>();
        private IStorageClient _sc;
        private Pair<int, SerializebleImageArray> _imgArray;

        private List<Pair<int, LordeTec>> _list;
        /// <summary>
        /// Number of queued DoUnpack calls not yet finished; Work waits for it to return to zero.
        /// </summary>
        private int threads = 0;
        private int _internalScaleFactor = 1;

        private bool _MINIMUM_SIZE_FOR_COMPRESSION = true;
        /// <summary>
        /// Pixel count (width times height) that an image must exceed before reduced-scale decoding
        /// is allowed. For example, 1920 by 1080 is 2,073,600 and qualifies, while 640 by 480 is
        /// 307,200 and does not.
        /// </summary>
        private int _MINIMUM_SIZE_IMAGE_SIZE = 480 * 1000;  // Image smaller then this will not native scale

        /// <summary>
        /// Starts true so that the first compressed Work computes a scale factor.
        /// </summary>
        private bool _stateChanged = true;

        private bool liveMode = false;

        private COMPRESS _compress = COMPRESS.FALSE;
        public override void Init(IPacket p)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Init");
            }
            if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                _si = (p.Data() as Pair<int, SerializebleImageArray>).second;
                if (log.IsInfoEnabled && _si != null)
                {
                    log.InfoFormat("received {0} cams images", _si.images.Length);
                }

                if (_si == null)
                {
                    p.Release();
                    return;
                }
                PacketList.Add(p);
                Ready();
            }
            else
            {
                p.Release();
            }
        }

        private void SanityCheck()
        {
            bool reset = false;
            DialogResult res;
            // One message box appears for each camera with a zero width or height, and each answer
            // overwrites the one before, so only the last answer decides whether Reset runs.
            foreach (var kv in _initialSize)
            {
                if (kv.Value.Width == 0 || kv.Value.Height == 0)
                {
                    res = MessageBox.Show("Decoder Corrupted", "Reset Module", MessageBoxButtons.YesNo);
                    reset = res == DialogResult.Yes;
                }
            }
            if (reset)
            {
                Reset();
            }


        }

        public override void Work()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Work");
            }
            SanityCheck();
            _list = new List<Pair<int, LordeTec>>();
            _imgArray = PacketList.Last().Data() as Pair<int, SerializebleImageArray>;
            if (_imgArray == null)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Unpacking with Pair<int, SerializebleImageArray> failed");
                }
                return;
            }
            foreach (SerializebleImage si in _si.images)
            {
                // Null entries in the image array get a warning and no work item.
                if (si == null)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("Needs to be fixed!!");
                    }
                }
                else
                {
                    CompressWorkerObject o = new CompressWorkerObject();
                    o.si = si;
                    //Check we want to compress and it's large enough to be worth compressing
                    if (_compress == COMPRESS.TRUE && _MINIMUM_SIZE_FOR_COMPRESSION)
                    {
                        // The scale is recomputed only after a mode change, and AdjustScaleFactor
                        // clears _stateChanged itself.
                        if (_stateChanged)
                        {
                            
                            lock (this)
                            {
                                AdjustScaleFactor();
                            }
                        }
                        o.compress = true;
                        o.level = _internalScaleFactor;
                    }
                    else
                    {
                        o.compress = false;
                        o.level = 1;
                        // For full-size decoding, the camera's requested size is pointed back at
                        // its initial size, so the full-size cached buffer is picked.
                        lock (this)
                        {
                            if (_initialSize.ContainsKey(si.cam))
                            {
                                _requestSize[si.cam] = _initialSize[si.cam];
                            }
                        }
                    }
                    // Decoders are added only on this thread, but under the same lock that
                    // DoUnpack holds for its lookup on pool threads.
                    if (!_decoders.ContainsKey(si.cam))
                    {
                        lock (this)
                        {
                            _decoders.Add(si.cam, new JPEG());
                        }
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("added jpeg decoder for cam: " + si.cam);
                        }

                    }
                    ThreadPool.QueueUserWorkItem(DoUnpack, o);
                    Interlocked.Increment(ref threads);
                }
            }
            // Spins until every queued DoUnpack has decremented threads, pumping window messages
            // while it waits.
            while (threads != 0)
            {
                Application.DoEvents();
            }
        }

        private void AdjustScaleFactor()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("AdjustScaleFactor");
            }
            if (_initialSize.Count == 0)
            {
                return;
            }
            // Tries factors 8, 4 and 2 and keeps the first for which the first camera's width %
            // (factor * 4) is 0. For width 1920, 1920 % 32 is 0, so the factor is 8. For width
            // 1000, 1000 % 32 and 1000 % 16 are both 8 but 1000 % 8 is 0, so the factor is 2. If
            // even 2 fails, compression is switched off and the requested sizes stay as they were.
            _internalScaleFactor = 8;
            bool isOK = false;
            int width = _initialSize.Values.First<Size>().Width;
            _stateChanged = false;
            while (!isOK)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Adjusting scaleFactor to :" + _internalScaleFactor);
                }
                isOK = width % (_internalScaleFactor * 4) == 0;
                if (!isOK)
                {
                    if (_internalScaleFactor <= 2)
                    {
                        _compress = COMPRESS.FALSE;
                        if(log.IsInfoEnabled)
                        {
                            log.Info("No scaling possible");
                        }
                        return;
                    }
                    else
                    {
                        _internalScaleFactor /= 2;
                    }
                }
            }
            foreach (KeyValuePair<int, Size> cam in _initialSize)
            {
                // Every camera gets the factor found from the first camera's width, with widths
                // divided down and heights rounded up; for example, 1920 by 1081 with factor 8
                // gives 240 by 136.
                _requestSize[cam.Key] = new Size(
                    _initialSize[cam.Key].Width / _internalScaleFactor,
                    (int)Math.Ceiling(((double)_initialSize[cam.Key].Height / (double)_internalScaleFactor))
                    );
            }
        }

        private void DoUnpack(Object o)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("DoUnpack");
            }

            CompressWorkerObject cwo = o as CompressWorkerObject;
            SerializebleImage si = cwo.si;
            
            Pair<int, LordeTec> pair = new Pair<int, LordeTec>();
            // Images typed "Null image" are only logged and leave no pair in the list.
            if (si.type != "Null image")
            {
                LordeTec tmpImage = null;
                
               
                JPEG decoder;
                bool known;
                lock (this)
                {
                    known = _decoders.TryGetValue(si.cam, out decoder);
                }
                if (known)
                {
                    bool useBuffer;
                    lock (this)
                    {
                        // A camera's first decode in this path creates its cache and is forced to
                        // full size, so the size recorded in _initialSize below is the full one.
                        if (!_bufferCache.ContainsKey(si.cam))
                        {
                            lock (_bufferCache)
                            {
                                _bufferCache[si.cam] = new Dictionary<Size, LordeTec>();
                            }
                            cwo.compress = false;
                            cwo.level = 1;
                        }
                        // A buffer is reused only when the camera's requested size is known and an
                        // image of exactly that size is cached.
                        useBuffer = _requestSize.ContainsKey(si.cam) && _bufferCache[si.cam].ContainsKey(_requestSize[si.cam]);
                        if (useBuffer)
                        {
                            tmpImage = _bufferCache[si.cam][_requestSize[si.cam]] as LordeTec;
                        }
                    }
                    if (useBuffer)
                    {
                        try
                        {
                            decoder.DecoderGetLordeTecWithSuppliedBuffer(si.imageData, tmpImage, cwo.compress, cwo.level, !cwo.compress, !cwo.compress);
                        }
                        catch (Exception ex)
                        {
                            // A failed decode into a cached buffer adds nothing to the list for
                            // that camera.
                            tmpImage = null;
                            if (log.IsWarnEnabled)
                            {
                                log.Warn("Error decoding image", ex);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            tmpImage = decoder.DecoderGetLordeTec(si.imageData, cwo.compress, cwo.level, !cwo.compress, !cwo.compress);
                            LordeTec cachedImage;
                            // A new size gets its own buffer; a full-size decode of a size already
                            // cached drops the camera's known sizes so they are learned again.
                            lock (this)
                            {
                                if (_bufferCache.ContainsKey(si.cam) && _bufferCache[si.cam] != null && !_bufferCache[si.cam].TryGetValue(new Size(tmpImage.Width, tmpImage.Height), out cachedImage))
                                {
                                    _bufferCache[si.cam].Add(new Size(tmpImage.Width, tmpImage.Height), tmpImage);
                                }
                                else if (!cwo.compress)
                                {
                                    RemoveFromLists(si.cam);
                                }
                                // After RemoveFromLists the camera is no longer in _initialSize,
                                // so this step adds both sizes back from the image just decoded.
                                if(!_initialSize.ContainsKey(si.cam))
                                {
                                    AddToLists(si.cam, new Size(tmpImage.Width, tmpImage.Height));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            if (log.IsWarnEnabled)
                            {
                                log.Warn("Error decoding image", ex);
                            }

                        }


                        
                    }
                }
               
                else
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                        log.Warn("++++++++++ PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM                 +++++");
                        log.Warn("++++++++++                                                                                                                         +++++");
                        log.Warn("           SerializebleImageArray2CamIdLordeTecArray SKIPPING IMAGE BECAUSE THERE ARE MORE CAMERAS RECORDER THEN DECODERS DEFINED");
                        log.Warn("++++++++++                                                                                                                         +++++");
                        log.Warn("++++++++++ PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM PROBLEM                 +++++");
                        log.Warn("++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
                    }
                   
                }              
                if (tmpImage != null)
                {
                    pair.first = si.cam;
                    pair.second = tmpImage as LordeTec;
                    // Several pool threads add to the shared list, so adds are serialized on it.
                    lock (_list)
                    {
                        _list.Add(pair);
                    }
                }
            }
            else
            {
                if (log.IsInfoEnabled)
                {
                    log.Info(" +++++++++++++++++++++++++++ NULL FRAME RECEIVED ++++++++++++++++++++++++++++++++++++++");
                }
            }
            // Each DoUnpack reaching this decrement brings Work's wait loop closer to ending once
            // every image has been handled.
            Interlocked.Decrement(ref threads);

        }

        #region anoying but worked
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void AddToLists(int id, Size s)
        {
            _initialSize.Add(id, s);
            _requestSize.Add(id, s);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        private void RemoveFromLists(int id)
        {
            _initialSize.Remove(id);
            _requestSize.Remove(id);
        }

        #endregion

        public override IPacket Result()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Result");
            }

            return new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Pair<int, LordeTec>>");
        }

        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(IStorageClient))
            {
                _sc = (IStorageClient)obj;
                _sc.PlayModeEvent += new HandlePlayModeEvent(PlayModeChanged);
            }
        }


        public void PlayModeChanged(PlayMode mode)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("PlayModeChanged");
            }
            COMPRESS compress = COMPRESS.FALSE;
            _MINIMUM_SIZE_FOR_COMPRESSION = true;
            // Size eligibility is judged on the last entry enumerated from _initialSize, and it
            // defaults to true while no size has been learned yet.
            if (_initialSize != null && _initialSize.Count > 0)
            {
                Size s = _initialSize.Last().Value;
                _MINIMUM_SIZE_FOR_COMPRESSION = (s.Width * s.Height) > _MINIMUM_SIZE_IMAGE_SIZE;
            }
            // Forward and Reverse turn compression on, while Stop turns it off. Live turns it off
            // and latches liveMode, after which every later mode leaves compression off, as does
            // an image too small to qualify.
            if (!liveMode && _MINIMUM_SIZE_FOR_COMPRESSION)
            {
                
                switch (mode)
                {
                    case PlayMode.Forward: compress = COMPRESS.TRUE; break;
                    case PlayMode.Reverse: compress = COMPRESS.TRUE; break;
                    case PlayMode.Stop: compress = COMPRESS.FALSE; break;
                    case PlayMode.Live: compress = COMPRESS.FALSE; liveMode = true; break;
                }
            }
            if (compress != _compress)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("COMPRESS" + compress + " changed " + _compress);
                }
                _compress = compress;
                // The new mode takes effect on the next Work, which recomputes the scale if it is
                // compressing.
                _stateChanged = true;
                
            }
        }


        public void Reset()
        {
            // Decoders are kept and only the buffers and learned sizes are cleared, so each
            // camera's next frame is decoded at full size and its sizes are learned again.
            _bufferCache.Clear();
            _initialSize.Clear();
            _requestSize.Clear();
        }
    }

    /// <summary>
    /// One image handed to DoUnpack, together with whether to decode it at reduced scale and the
    /// factor to use.
    /// </summary>
    public class CompressWorkerObject
    {
        public SerializebleImage si;
        public bool compress;
        public int level;
    }
}
