/*
 * Decodes JPEG bytes with the JPEG.JPEG decoder into LordeTec buffers cached by pixel size. A
 * known size reuses its cached buffer; an unknown size gets a new one. The compress flag and level
 * are passed straight to the decoder. The first cached size becomes the initial size, and Last
 * returns the buffer most recently filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Utils.Decoding.Caching;
using Core.Utils.JPEG;
using Core.Utils.Types;

namespace Core.Utils.Decoding.Decoders
{
    public class BufferedJPGDecoder
    {
        private BufferCache<Size, LordeTec>   _buffer;
        private LordeTec      _last;
        private Size            _initialSize = Size.Empty;
        private JPEG.JPEG       _decoder;

        public BufferedJPGDecoder()
        {
            _buffer = new BufferCache<Size, LordeTec>();
            _decoder = new JPEG.JPEG();
        }

        public void Decode(Size s, bool compress, int level, SerializebleImage si)
        {
            // An empty request is replaced by the initial size once that size is known.
            if (!_initialSize.Equals(s) && s.IsEmpty == true )
            {
                s = _initialSize;
            }

            if (_buffer.ContainsKey(s))
            {
                // The compress flag is passed as given, and its negation fills the last two
                // decoder arguments.
                _decoder.DecoderGetLordeTecWithSuppliedBuffer(si.imageData, _buffer[s], compress, level, !compress, !compress);
            }
            else
            {
                LordeTec hs = _decoder.DecoderGetLordeTec(si.imageData, compress, level, !compress, !compress);
                // A null result ends the call without changing the cache, the initial size or
                // Last.
                if (hs == null)
                    return;
                // The new entry is keyed by the dimensions the decoder reports, which may differ
                // from the requested size.
                s = new Size(hs.Width, hs.Height);
                _buffer[s] = hs;
            }

            if (_initialSize == Size.Empty && _buffer.Count == 1)
                _initialSize = s;

            _last = _buffer[s];
        }

        public LordeTec Last () { return _last; }

        public Size InitialSize
        {
            get { return _initialSize; }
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
            _buffer.Dispose();
        }
 
    }
}
