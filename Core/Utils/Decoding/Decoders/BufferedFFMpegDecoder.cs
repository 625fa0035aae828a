/*
 * Feeds compressed video packets to an FFMpegDecoderWrapper.Decoder and exposes each decoded frame
 * through a LordeTec entry cached by frame size. The entry's DataPtr is pointed at the wrapper's
 * frame rather than holding its own copy. Nothing is shown until a keyframe has arrived. A
 * rejected packet resets the decoder and waits for the next keyframe. The Codec setter pushes
 * stream parameters into the wrapper, and Decode sets it the first time a frame size is seen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Utils.Decoding.Caching;
using Core.Utils.Types;
using FFMpegDecoderWrapper;

namespace Core.Utils.Decoding.Decoders
{
    public class BufferedFFMpegDecoder
    {
        /// <summary>
        /// This lock is static, so codec setup is serialized across every instance of this class.
        /// </summary>
        private static object lockObject = new object();

        private BufferCache<Size, LordeTec>   _buffer;
        private LordeTec      _last;
        private Size            _initialSize = Size.Empty;
        private FFMpegDecoderWrapper.Decoder _decoder;
        private Codec           _codec;
        private LordeTec      hs;
        /// <summary>
        /// Latches true at the first keyframe. It returns to false only when a packet is rejected
        /// in the new-size path.
        /// </summary>
        private bool            keyFramepassed = false;

        public BufferedFFMpegDecoder()
        {
            _buffer = new BufferCache<Size, LordeTec>();
            _decoder = new FFMpegDecoderWrapper.Decoder(2);
        }

        public void Decode(Size s, bool compress, int level, SerializebleImage si)
        {
            // The whole decode runs under the instance lock, so calls on one decoder never
            // overlap.
            lock (this)
            {
                if (!_initialSize.Equals(s) && s.IsEmpty == true )
                {
                    s = _initialSize;
                }

                // Input that is not a SerializebleStream is ignored, leaving Last and the cache
                // unchanged.
                var si2 = si as SerializebleStream;

                if (si2 == null)
                    return;

                keyFramepassed = keyFramepassed || si2.keyframe;

                if (_buffer.ContainsKey(s))
                {
                    if (keyFramepassed)
                    {
                        lock (_buffer[s])
                        {
                            // Empty packets are skipped here. A frame is published only when the
                            // wrapper accepts the packet and reports a non-zero frame pointer.
                            if (si.imageData.Length > 0 && _decoder.addDataPacket(si.imageData, (uint)si.imageData.Length, si2.pts, si2.keyframe)==true)
                            {
                                if (IntPtr.Zero.Equals(_decoder.getDecodedFrame()) == false)
                                    _buffer[s].DataPtr = _decoder.getDecodedFrame();
                            }
                        }
                    }
                    else
                    {
                        // Until a keyframe arrives, DataPtr is cleared so no stale or partial
                        // frame is exposed.
                        _buffer[s].DataPtr = IntPtr.Zero;
                    }
                        
                }
                else
                {
                    lock (lockObject)
                    {
                        // Assigning Codec calls setCodec on the wrapper. Monitor locks are
                        // re-entrant, so the setter locking the same object does not deadlock.
                        Codec = si2.codec;

                        // The entry describes packed 3-byte BGR at 1 byte per channel, so 1280x720
                        // gives a stride of 3840. No pixel memory is allocated here; DataPtr comes
                        // from the decoder.
                        s = new Size(_codec.width, _codec.height);
                        hs = new LordeTec();

                        hs.Height = _codec.height;
                        hs.Width = _codec.width;
                        hs.Stride = hs.Width * 3;
                        hs.Format = LordeTecFormat.Bgr;
                        hs.BytesPerChannel = 1;

                        _buffer[s] = hs;
                        
                    }

                    if (keyFramepassed)
                        lock (_buffer[s])
                        {
                            bool added = _decoder.addDataPacket(si.imageData, (uint)si.imageData.Length, si2.pts, si2.keyframe);

                            if (added == true)
                                _buffer[s].DataPtr = _decoder.getDecodedFrame();
                            else
                            {
                                // On a rejected packet, the decoder is flushed and the current
                                // codec is re-applied. The keyframe latch is cleared so decoding
                                // restarts at the next keyframe.
                                lock (lockObject)
                                {
                                    _decoder.FlushBuffer();
                                    Codec = _codec;
                                    keyFramepassed = false;
                                    _buffer[s].DataPtr = IntPtr.Zero;
                                }
                            }
                        }
                    else
                    {
                        _buffer[s].DataPtr = IntPtr.Zero;
                    }

                }

                if (_initialSize == Size.Empty && _buffer.Count == 1)
                    _initialSize = s;

                _last = _buffer[s];
            }
        }

        public LordeTec Last () { return _last; }

        public Size InitialSize
        {
            get { return _initialSize; }
        }

        public Codec Codec
        {
            get { return _codec;}
            set 
            {
                lock (lockObject)
                {
                    _codec = value;
                    _decoder.setCodec((int)_codec.codecID,
                                               (uint)_codec.width,
                                               (uint)_codec.height,
                                               (int)_codec.pixelFormat,
                                               _codec.extradata,
                                               _codec.codecTag,
                                               _codec.idctAlgo,
                                               _codec.streamCodecTag,
                                               _codec.codedWidth,
                                               _codec.codedHeight);
                }
            }
        }

        public int BytesUsed()
        {
            int ret = 0;

            IEnumerator<KeyValuePair<Size, LordeTec>> o = _buffer.Cache();
            while (o.MoveNext())
            {
                ret += o.Current.Value.Stride * o.Current.Value.Height * 4;
            }
            return ret;
        }

        public void Info()
        {
            int bytes = 0;
            Console.WriteLine("Initial image size : " + _initialSize.ToString());
            IEnumerator<KeyValuePair<Size, LordeTec>> o = _buffer.Cache();
            while (o.MoveNext())
            {
                Console.WriteLine(o.Current.Key.ToString());
            }
            bytes = BytesUsed();
            Console.WriteLine("BytesUsed " + bytes.ToString() + "  " + ((double)bytes / (1024 * 1024)).ToString() + " mb");
        }

        public void Dispose()
        {
            _decoder.Dispose();
            // The wrapper is disposed before the cache.
            _buffer.Dispose();
        }
 
    }
}
