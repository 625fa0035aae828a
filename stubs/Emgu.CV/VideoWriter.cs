// Stand-in for Emgu CV 2.x: the video writer. Whatever codec is asked for, frames are written as
// JPEG images into a Motion-JPEG AVI file (RIFF with an idx1 index), encoded by System.Drawing.
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Emgu.CV.Structure;
using Emgu.Util;

namespace Emgu.CV
{
    /// <summary>
    /// Writes frames to a Motion-JPEG AVI file; the file is complete once the writer is disposed.
    /// </summary>
    public class VideoWriter : UnmanagedObject
    {
        private const int HeaderSize = 224;
        private readonly FileStream _stream;
        private readonly BinaryWriter _writer;
        private readonly int _fps;
        private readonly int _width;
        private readonly int _height;
        private readonly List<KeyValuePair<int, int>> _index = new List<KeyValuePair<int, int>>();

        /// <summary>
        /// Creates the file; throws InvalidOperationException, as Emgu CV does, when it can't.
        /// </summary>
        public VideoWriter(string fileName, int compressionCode, int fps, int width, int height, bool isColor)
        {
            try
            {
                _stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("Unable to create VideoWriter: " + e.Message, e);
            }
            _writer = new BinaryWriter(_stream, Encoding.ASCII);
            _fps = fps > 0 ? fps : 1;
            _width = width;
            _height = height;
            _writer.Write(new byte[HeaderSize]);
        }

        /// <summary>
        /// Appends a frame as one JPEG image.
        /// </summary>
        public void WriteFrame<TColor, TDepth>(Image<TColor, TDepth> frame)
            where TColor : struct, IColor
            where TDepth : new()
        {
            byte[] jpeg;
            using (var bitmap = frame.Bitmap)
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Jpeg);
                jpeg = memory.ToArray();
            }
            _index.Add(new KeyValuePair<int, int>((int)_stream.Position - (HeaderSize - 4), jpeg.Length));
            Chunk("00dc", jpeg.Length);
            _writer.Write(jpeg);
            if (jpeg.Length % 2 == 1)
            {
                _writer.Write((byte)0);
            }
        }

        /// <summary>
        /// Writes the index and the headers, and closes the file.
        /// </summary>
        protected override void DisposeObject()
        {
            base.DisposeObject();
            // A writer left to the finalizer may find its file already closed.
            if (_stream == null || !_stream.CanWrite)
            {
                return;
            }
            var moviEnd = (int)_stream.Position;
            Chunk("idx1", _index.Count * 16);
            foreach (var frame in _index)
            {
                _writer.Write(Encoding.ASCII.GetBytes("00dc"));
                _writer.Write(0x10);
                _writer.Write(frame.Key);
                _writer.Write(frame.Value);
            }
            var fileEnd = (int)_stream.Position;
            var largest = 0;
            _index.ForEach(f => largest = System.Math.Max(largest, f.Value + 8));

            _stream.Position = 0;
            Chunk("RIFF", fileEnd - 8);
            _writer.Write(Encoding.ASCII.GetBytes("AVI "));
            List("hdrl", 192);
            Chunk("avih", 56);
            foreach (var v in new[] { 1000000 / _fps, largest * _fps, 0, 0x10, _index.Count, 0, 1, largest, _width, _height, 0, 0, 0, 0 })
            {
                _writer.Write(v);
            }
            List("strl", 116);
            Chunk("strh", 56);
            _writer.Write(Encoding.ASCII.GetBytes("vidsMJPG"));
            foreach (var v in new[] { 0, 0, 0, 1, _fps, 0, _index.Count, largest, -1, 0 })
            {
                _writer.Write(v);
            }
            _writer.Write((short)0);
            _writer.Write((short)0);
            _writer.Write((short)_width);
            _writer.Write((short)_height);
            Chunk("strf", 40);
            foreach (var v in new[] { 40, _width, _height })
            {
                _writer.Write(v);
            }
            _writer.Write((short)1);
            _writer.Write((short)24);
            _writer.Write(Encoding.ASCII.GetBytes("MJPG"));
            foreach (var v in new[] { _width * _height * 3, 0, 0, 0, 0 })
            {
                _writer.Write(v);
            }
            List("movi", moviEnd - HeaderSize + 4);
            _writer.Flush();
            _stream.Dispose();
        }

        private void Chunk(string id, int size)
        {
            _writer.Write(Encoding.ASCII.GetBytes(id));
            _writer.Write(size);
        }

        private void List(string type, int size)
        {
            Chunk("LIST", size);
            _writer.Write(Encoding.ASCII.GetBytes(type));
        }
    }
}
