/*
 * Holds one queued decode: the image, the requested size and the per-key decoder. LordeTec() reads
 * the decoder's latest result, which a later decode through the same decoder replaces.
 */
using Core.Utils.Types;
using System.Drawing;

namespace Core.Utils.Decoding.Decoders
{
    public class DecodeJob
    {
        public SerializebleImage     im;
        public Size                  size;
        public BufferedBitmapJPGDecoder        decoder;

        public LordeTec   LordeTec() { return decoder.Last(); }
        public SerializebleImage SerializebleImage() { return im; }


        public DecodeJob(SerializebleImage img, Size s, BufferedBitmapJPGDecoder dec)
        {
            im = img;
            size = s;
            decoder = dec;
        }
    }
}
