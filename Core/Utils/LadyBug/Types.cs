/*
 * Interop types for the camera library: a rendering-capability record, a compressed-image header
 * mapped byte for byte, and an exception carrying a LadybugError. The header stores a table of 24
 * JPEG (offset, size) pairs in swapped byte order, so every read and write goes through Swap.
 * JpegOffsetSize reads one pair, and JpegHasInvalidSize tests a group of four pairs for a zero
 * size. Patch rewrites the pairs from the first zero size onward with computed offsets and returns
 * the indices it changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    #region Common
    /// <summary>
    /// Sequential layout with ByValTStr strings: each string is marshalled as an inline character
    /// array of SizeConst elements, so the field order and sizes set the unmanaged layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct LadybugImageRenderingInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszDeviceDescription;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszAdapterString;  
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszBiosString;  
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszChipType;  
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszDacType;   
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string pszInstalledDisplayDriver;   
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszDriverVersion;  
        public ulong ulMemorySize; 
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLVersion; 
        [MarshalAs(UnmanagedType.I1)]
        public bool bPBO;
        [MarshalAs(UnmanagedType.I1)]
        public bool bFBO;
        public uint uiMaxTextureSize; 
        public uint uiMaxViewPortWidth;
        public uint uiMaxViewPortHeight; 
        public uint uiMaxRenderbufferSize; 
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLVendor;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string pszOpenGLRenderer;
        [MarshalAs(UnmanagedType.I1)]
        public bool bPBuffer;
        public fixed uint reserved[979];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("\n*** Rendering Info ***\n");
            sb.Append("FBO supported: ").Append(bFBO).Append("\n");
            sb.Append("BPO supported: ").Append(bPBO).Append("\n");
            sb.Append("Pixel buffer supported: ").Append(bPBuffer).Append("\n");
            sb.Append("Adapter: ").Append(pszAdapterString).Append("\n");
            sb.Append("BIOS string: ").Append(pszBiosString).Append("\n");
            sb.Append("Chip type: ").Append(pszChipType).Append("\n");
            sb.Append("DAC type: ").Append(pszDacType).Append("\n");
            sb.Append("Device description: ").Append(pszDeviceDescription).Append("\n");
            sb.Append("Driver version: ").Append(pszDriverVersion).Append("\n");
            sb.Append("Installed display driver(s): ").Append(pszInstalledDisplayDriver).Append("\n");
            sb.Append("OpenGL renderer: ").Append(pszOpenGLRenderer).Append("\n");
            sb.Append("OpenGL vendor: ").Append(pszOpenGLVendor).Append("\n");
            sb.Append("OpenGL version: ").Append(pszOpenGLVersion).Append("\n");
            sb.Append("Max texture size: ").Append(uiMaxTextureSize).Append("\n");
            sb.Append("Max viewport height: ").Append(uiMaxViewPortHeight).Append("\n");
            sb.Append("Max viewport width: ").Append(uiMaxViewPortWidth).Append("\n");
            sb.Append("Max render buffer size: ").Append(uiMaxRenderbufferSize).Append("\n");
            // Integer division gives whole megabytes, e.g. 536870912 bytes prints 512 MB, and
            // anything under 1 MB prints 0.
            sb.Append("Memory size: ").Append(ulMemorySize / (1024 * 1024)).Append(" MB\n");
            return sb.ToString();
        }
    }

    /// <summary>
    /// No Size is given, so the struct ends where its last field ends: 832 + 48 words × 4 = 1024
    /// bytes. The Reserved buffers hold the gaps so that later offsets stay fixed.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public unsafe struct CompressedImageDataHeader
    {
        [FieldOffset(0)]
        public uint Timestamp;
        [FieldOffset(4)]
        public fixed byte Reserved[4];
        [FieldOffset(8)]
        public uint Datasize;
        [FieldOffset(12)]
        public fixed byte Reserved2[4];
        [FieldOffset(16)]
        public fixed byte Fingerprint[4];
        [FieldOffset(20)]
        public uint VersionNo;
        [FieldOffset(24)]
        public uint TimeSeconds;
        [FieldOffset(28)]
        public uint TimeMicroSeconds;
        [FieldOffset(32)]
        public uint SequenceId;
        [FieldOffset(36)]
        public uint RefreshRate;
        [FieldOffset(40)]
        public fixed uint Gain[6];
        [FieldOffset(64)]
        public uint WhiteBalance;
        [FieldOffset(68)]
        public uint BayerGain;
        [FieldOffset(72)]
        public uint BayerMap;
        [FieldOffset(76)]
        public uint Brightness;
        [FieldOffset(80)]
        public uint Gamma;
        [FieldOffset(84)]
        public uint HeadSerialNumber;
        [FieldOffset(88)]
        public fixed uint Shutter[6];
        [FieldOffset(112)]
        public fixed byte Reserved3[24];
        [FieldOffset(136)]
        public fixed byte Reserved4[632];
        [FieldOffset(768)]
        public fixed byte Reserved5[7 * 8];
        [FieldOffset(824)]
        public uint GPSOffset;
        [FieldOffset(828)]
        public uint GPSSize;
        /// <summary>
        /// Holds 48 words as 24 (offset, size) pairs, with pair i at words 2i and 2i+1 and both
        /// values in swapped byte order.
        /// </summary>
        [FieldOffset(832)]
        public fixed uint JpegDataOffsetSize[24 * 2];
        #region Helpers
        /// <summary>
        /// Reverses the four bytes of x, e.g. 0x11223344 becomes 0x44332211, and applying it twice
        /// returns the input.
        /// </summary>
        public static uint Swap(uint x)
        {
            return ((x & 0x000000FF) << 24) + ((x & 0x0000FF00) << 8) + ((x & 0x00FF0000) >> 8) + ((x & 0xFF000000) >> 24);
        }
        /// <summary>
        /// index selects pair 0 to 23 and must stay in that range, because the pointer reads are
        /// not bounds-checked.
        /// </summary>
        public Tuple<uint, uint> JpegOffsetSize(int index)
        {
            uint first;
            uint second;
            fixed (uint* ptr = JpegDataOffsetSize)
            {
                first = ptr[index * 2];
                second = ptr[index * 2 + 1];
            }
            return new Tuple<uint, uint>(Swap(first), Swap(second));
        }
        /// <summary>
        /// Treats index as a group of four pairs (0 to 5) and returns true if any of pairs index*4
        /// to index*4+3 has size 0; e.g. index 2 checks pairs 8 to 11.
        /// </summary>
        public bool JpegHasInvalidSize(int index) {
            bool bad = false;
            for (int i = 0; i < 4; ++i)
						{
                if (JpegOffsetSize(index * 4 + i).Item2 == 0)
                    bad = true;
						}

            return bad;
        }
        /// <summary>
        /// Walks all 24 pairs in order. From the first pair whose size is 0, that pair and every
        /// later one get offset = running total and size = size, and their indices go into the
        /// returned set. The total starts at pair 0's offset and grows by each size rounded up to a
        /// multiple of 8; e.g. offset 1000 plus size 13 gives 1013, which is padded by (8 - 5) % 8
        /// = 3 to 1016.
        /// </summary>
        public HashSet<int> Patch(uint size)
        {
            HashSet<int> patched = new HashSet<int>();
            fixed (uint* ptr = JpegDataOffsetSize)
            {
                bool ok = false;
                uint last = Swap(ptr[0]);
                for (int i = 0; i < 6; ++i)
                {
                    for (int j = 0; j < 4; ++j)
                    {
                        // Once ok is set it stays true, so one zero size causes every later pair
                        // to be patched, whatever its size.
                        if (ok || ptr[(i * 4 + j) * 2 + 1] == 0)
                        {
                            ok = true;
                            ptr[(i * 4 + j) * 2] = Swap(last);
                            ptr[(i * 4 + j) * 2 + 1] = Swap(size);
                            patched.Add(i * 4 + j);
                        }
                        // The size is read after any patch, so a patched pair advances the total
                        // by the new size.
                        last += Swap(ptr[(i * 4 + j) * 2 + 1]);
                        // Rounds up to a multiple of 8; when last is already aligned, (8 - 0) % 8
                        // adds 0.
                        last += (8 - (last % 8)) % 8;
                    }
                }
            }
            return patched;
        }
        #endregion
    }

    /// <summary>
    /// Carries the failing LadybugError in Error, and the base constructor gets no message.
    /// </summary>
    public class LadybugException : Exception
    {
        public LadybugError Error;

        public LadybugException(LadybugError error)
            : base()
        {
            Error = error;
        }
    }
    #endregion
}
