// Stand-in for the Win32 PIXELFORMATDESCRIPTOR that the Ladybug OpenGL helper (Core.Utils.LadyBug) hands to gdi32.
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    /// <summary>
    /// Pixel format request for ChoosePixelFormat/SetPixelFormat. gdi32 reads the whole record, so
    /// every field of the 40-byte Win32 layout is kept, in order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct PIXELFORMATDESCRIPTOR
    {
        public ushort nSize;
        public ushort nVersion;
        public uint dwFlags;
        public byte iPixelType;
        public byte cColorBits;
        public byte cRedBits;
        public byte cRedShift;
        public byte cGreenBits;
        public byte cGreenShift;
        public byte cBlueBits;
        public byte cBlueShift;
        public byte cAlphaBits;
        public byte cAlphaShift;
        public byte cAccumBits;
        public byte cAccumRedBits;
        public byte cAccumGreenBits;
        public byte cAccumBlueBits;
        public byte cAccumAlphaBits;
        public byte cDepthBits;
        public byte cStencilBits;
        public byte cAuxBuffers;
        public byte iLayerType;
        public byte bReserved;
        public uint dwLayerMask;
        public uint dwVisibleMask;
        public uint dwDamageMask;
    }
}
