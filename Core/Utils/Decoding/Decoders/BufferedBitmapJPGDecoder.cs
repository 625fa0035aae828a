/*
 * Decodes still images from a SerializebleImage byte array through System.Drawing into LordeTec
 * buffers cached by pixel size. Frames of a size already seen are written into the existing buffer
 * rather than a new one. Decode picks or creates the entry, records the first cached size as the
 * initial size, and points Last at the entry it filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using Core.Utils.Decoding.Caching;
using Core.Utils.JPEG;
using Core.Utils.Types;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Core.Utils.Decoding.Decoders
{
    public class BufferedBitmapJPGDecoder
    {
        private BufferCache<Size, LordeTec>   _buffer;
        private LordeTec      _last;
        private Size            _initialSize = Size.Empty; 

        public BufferedBitmapJPGDecoder()
        {
            _buffer = new BufferCache<Size, LordeTec>();
        }

        public void Decode(Size s, SerializebleImage si)
        {
            // An empty request means "use the initial size", but only once that size is known.
            // Before the first decode both sizes are empty and nothing is substituted.
            if (!_initialSize.Equals(s) && s.IsEmpty == true )
            {
                s = _initialSize;
            }

            if (_buffer.ContainsKey(s))
            {
                using (MemoryStream ms1 = new MemoryStream(si.imageData))
                using (Bitmap bmp = Image.FromStream(ms1, true, false) as Bitmap)
                {
                    // 24-bit images are copied to 32bppRgb before being written into the cached
                    // buffer. Other formats go in as loaded.
                    if ( bmp.PixelFormat == PixelFormat.Format24bppRgb)
                        using (Bitmap clone = bmp.Clone(new Rectangle(new System.Drawing.Point(0, 0), bmp.Size), PixelFormat.Format32bppRgb))
                            LordeTecTools.FromBitmap(clone, _buffer[s]);
                    else
                        LordeTecTools.FromBitmap(bmp, _buffer[s]);
                }
            }
            else
            {
                // A new entry is keyed by the decoded width and height, not by the requested size.
                // For example, a first call with Size.Empty on a 1920x1080 image stores the entry
                // under 1920x1080, and later empty requests reach it through the initial size.
                using (MemoryStream ms1 = new MemoryStream(si.imageData))
                using (Bitmap bmp = Image.FromStream(ms1, true, false) as Bitmap)
                {
                    LordeTec hs;
                    using (Bitmap clone = bmp.Clone(new Rectangle(new System.Drawing.Point(0, 0), bmp.Size), PixelFormat.Format32bppRgb))
                        hs = LordeTecTools.FromBitmap(clone);
                    s = new Size(hs.Width, hs.Height);
                    _buffer[s] = hs;
                }
            }

            // Only the entry made by the very first decode becomes the initial size.
            if (_initialSize == Size.Empty && _buffer.Count == 1)
                _initialSize = s;

            _last = _buffer[s];
        }

        public LordeTec Last () { return _last; }

        public Size InitialSize
        {
            get { return _initialSize; }
        }

        /// <summary>
        /// Sums Stride × Height × 4 over every cached entry. For example, stride 7680 and height
        /// 1080 counts 33,177,600.
        /// </summary>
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
