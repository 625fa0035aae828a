using System;
using System.IO;

namespace Telviren.Audio.Common
{
    public static class AudioHelper
    {
        /// <summary>
        /// Strip off the first numbytes bytes of the input
        /// </summary>
        public static byte[] LeftStrip(byte[] input, int numbytes)
        {
            byte[] output = new byte[input.Length - numbytes];
            Buffer.BlockCopy(input, numbytes, output, 0, output.Length);
            return output;
        }

        /// <summary>
        /// Returns the whole file as bytes, or null if opening or reading fails, since the
        /// exception is only written to the console.
        /// </summary>
        public static byte[] FileToByteArray(string _FileName)
        {
            byte[] _Buffer = null;
            try
            {
                // Open file for reading
                FileStream _FileStream = new FileStream(_FileName, FileMode.Open, FileAccess.Read);

                // attach filestream to binary reader
                BinaryReader _BinaryReader = new BinaryReader(_FileStream);

                // get total byte length of the file
                long _TotalBytes = new FileInfo(_FileName).Length;

                // read entire file into buffer
                _Buffer = _BinaryReader.ReadBytes((Int32)_TotalBytes);

                // close file reader
                _FileStream.Close();
                // Cleanup runs only on success; after an exception the stream is left open.
                _FileStream.Dispose();
                _BinaryReader.Close();
            }
            catch (Exception _Exception)
            {
                // Error
                Console.WriteLine("Exception caught in process: {0}", _Exception.ToString());
            }

            return _Buffer;
        }
    }
}
