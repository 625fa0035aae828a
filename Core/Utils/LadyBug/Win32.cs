/*
 * Declares two P/Invoke entry points that both bind to kernel32's RtlMoveMemory, copying len bytes
 * from src to dest.
 */
using System;
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    public class Win32
    {
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void CopyMemory(IntPtr dest, IntPtr src, uint len);

        [DllImport("kernel32.dll")]
        public static extern void RtlMoveMemory(IntPtr dest, IntPtr src, uint len);
    }
}
