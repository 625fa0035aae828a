/*
 * Reinterprets a byte array as an array of structs by pinning it and reading each element with
 * Marshal.PtrToStructure at a fixed 4- or 8-byte stride. Bytes are read in the machine's own byte
 * order.
 */
#region using

using System;
using System.Runtime.InteropServices;

#endregion

namespace Telviren.DataHandling.SQL.Serialization
{
    internal class BinaryDeserialization
    {
        #region Internal methods

        /// <summary>
        ///     Convert byte array to general array
        /// </summary>
        /// <typeparam name="T">an unmanaged type element</typeparam>
        /// <param name="bytes">byte array to be converted</param>
        /// <returns>general array filled converted byte elements</returns>
        internal static T[] ArrayFromByteArray4<T>(byte[] bytes)
            where T : struct
        {
            // The count is truncated: 10 bytes give 2 elements, and the last 2 bytes are ignored.
            var array = new T[bytes.Length/4];
            // Pinning keeps the array from moving while raw addresses into it are read.
            GCHandle gcHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            for (int i = 0; i < array.Length; i++)
            {
                array[i] =
                    (T)
                        Marshal.PtrToStructure(new IntPtr(gcHandle.AddrOfPinnedObject().ToInt64() + i*4),
                            typeof (T));
            }
            gcHandle.Free();

            return array;
        }

        /// <summary>
        /// Same as the 4-byte version but steps 8 bytes per element; 20 bytes give 2 elements.
        /// </summary>
        internal static T[] ArrayFromByteArray8<T>(byte[] bytes)
            where T : struct
        {
            var array = new T[bytes.Length/8];
            GCHandle gcHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            for (int i = 0; i < array.Length; i++)
            {
                array[i] =
                    (T)
                        Marshal.PtrToStructure(new IntPtr(gcHandle.AddrOfPinnedObject().ToInt64() + i * 8),
                            typeof(T));
            }
            gcHandle.Free();

            return array;
        }
        #endregion
    }
}
