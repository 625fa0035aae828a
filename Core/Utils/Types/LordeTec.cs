/*
 * Holds an image buffer's width, height, format, bytes per channel and stride, with the pixels as
 * a byte array or as a pointer and size, plus error text.
 */
using System;

namespace Core.Utils.Types
{
    public class LordeTec
    {
        public int Width { get; set; }
        public int Height { get; set; }

        public LordeTecFormat Format { get; set; }

        public int BytesPerChannel { get; set; }

        public byte[] Data { get; set; }

        public int Stride { get; set; }

        public IntPtr DataPtr { get; set; }

        public long DataPtrSize { get; set; }

        public string Error { get; set; }
    }
}
