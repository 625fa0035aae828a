using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telviren.SDK.GIS
{
    /// <summary>
    /// Georeferences a TIFF file in place by adding the GeoTIFF tags: four tie points that tie
    /// the image corners to WGS84 longitude and latitude (ModelTiepointTag) and the keys that say
    /// so (GeoKeyDirectoryTag: geographic model, pixel is area, EPSG 4326).
    /// </summary>
    public static class GeoTiff
    {
        public const ushort ModelTiepointTag = 33922;
        public const ushort GeoKeyDirectoryTag = 34735;

        private const ushort SHORT = 3, LONG = 4, DOUBLE = 12;

        /// <summary>
        /// Tags the first image of the file with its upper-left, lower-left, upper-right and
        /// lower-right corners, in that order. The tags are written in a new directory at the end
        /// of the file; the old one is left unused. Throws InvalidDataException for a file that
        /// is not a TIFF.
        /// </summary>
        public static void TagWithLonLat(string path, double lonUL, double latUL, double lonLL, double latLL, double lonUR, double latUR, double lonLR, double latLR)
        {
            byte[] file = File.ReadAllBytes(path);
            var tiff = new TiffBytes(file);
            uint ifd = tiff.U32(4);
            int width = (int)tiff.FindValue(ifd, 256);
            int height = (int)tiff.FindValue(ifd, 257);

            double[] tiepoints =
            {
                0, 0, 0, lonUL, latUL, 0,
                0, height, 0, lonLL, latLL, 0,
                width, 0, 0, lonUR, latUR, 0,
                width, height, 0, lonLR, latLR, 0
            };
            ushort[] geoKeys = { 1, 1, 0, 3, 1024, 0, 1, 2, 1025, 0, 1, 1, 2048, 0, 1, 4326 };

            using (var stream = new MemoryStream())
            {
                stream.Write(file, 0, file.Length);
                var entries = tiff.Entries(ifd).Where(e => e.Tag != ModelTiepointTag && e.Tag != GeoKeyDirectoryTag).ToList();
                entries.Add(new TiffBytes.Entry(ModelTiepointTag, DOUBLE, (uint)tiepoints.Length, tiff.Bytes(Append(stream, tiepoints.SelectMany(d => tiff.Bytes(d))))));
                entries.Add(new TiffBytes.Entry(GeoKeyDirectoryTag, SHORT, (uint)geoKeys.Length, tiff.Bytes(Append(stream, geoKeys.SelectMany(s => tiff.Bytes(s))))));

                uint newIfd = Append(stream, new byte[0]);
                var directory = new List<byte>(tiff.Bytes((ushort)entries.Count));
                foreach (var entry in entries.OrderBy(e => e.Tag))
                {
                    directory.AddRange(tiff.Bytes(entry.Tag));
                    directory.AddRange(tiff.Bytes(entry.Type));
                    directory.AddRange(tiff.Bytes(entry.Count));
                    directory.AddRange(entry.Value);
                }
                directory.AddRange(tiff.Bytes(tiff.U32(ifd + 2 + 12 * (uint)tiff.U16(ifd))));
                stream.Write(directory.ToArray(), 0, directory.Count);

                byte[] result = stream.ToArray();
                Array.Copy(tiff.Bytes(newIfd), 0, result, 4, 4);
                File.WriteAllBytes(path, result);
            }
        }

        /// <summary>
        /// Reads the tie points back: for each, the pixel column and row and the longitude and
        /// latitude it is tied to. A file without them gives an empty list.
        /// </summary>
        public static List<double[]> ReadTiepoints(string path)
        {
            var tiff = new TiffBytes(File.ReadAllBytes(path));
            var result = new List<double[]>();
            var entry = tiff.Entries(tiff.U32(4)).FirstOrDefault(e => e.Tag == ModelTiepointTag);
            if (entry == null)
                return result;
            uint offset = tiff.U32Of(entry.Value);
            for (uint i = 0; i + 6 <= entry.Count; i += 6)
            {
                result.Add(new[] { tiff.F64(offset + 8 * i), tiff.F64(offset + 8 * (i + 1)), tiff.F64(offset + 8 * (i + 3)), tiff.F64(offset + 8 * (i + 4)) });
            }
            return result;
        }

        /// <summary>
        /// Appends the bytes on a word boundary and gives their offset.
        /// </summary>
        private static uint Append(MemoryStream stream, IEnumerable<byte> bytes)
        {
            if (stream.Length % 2 == 1)
                stream.WriteByte(0);
            uint offset = (uint)stream.Length;
            byte[] data = bytes.ToArray();
            stream.Write(data, 0, data.Length);
            return offset;
        }

        /// <summary>
        /// The bytes of a TIFF file in its own byte order.
        /// </summary>
        private class TiffBytes
        {
            private readonly byte[] _data;
            private readonly bool _little;

            public class Entry
            {
                public ushort Tag, Type;
                public uint Count;
                public byte[] Value;

                public Entry(ushort tag, ushort type, uint count, byte[] value)
                {
                    Tag = tag;
                    Type = type;
                    Count = count;
                    Value = value;
                }
            }

            public TiffBytes(byte[] data)
            {
                _data = data;
                if (data.Length < 8 || !((data[0] == 'I' && data[1] == 'I') || (data[0] == 'M' && data[1] == 'M')))
                    throw new InvalidDataException("Not a TIFF file");
                _little = data[0] == 'I';
            }

            public ushort U16(uint at)
            {
                return (ushort)(_little ? _data[at] | _data[at + 1] << 8 : _data[at] << 8 | _data[at + 1]);
            }

            public uint U32(uint at)
            {
                return _little ? (uint)(U16(at) | U16(at + 2) << 16) : (uint)(U16(at) << 16 | U16(at + 2));
            }

            public uint U32Of(byte[] value)
            {
                return new TiffBytes(Header(value)).U32(4);
            }

            public double F64(uint at)
            {
                byte[] b = new byte[8];
                Array.Copy(_data, at, b, 0, 8);
                if (_little != BitConverter.IsLittleEndian)
                    Array.Reverse(b);
                return BitConverter.ToDouble(b, 0);
            }

            public IEnumerable<Entry> Entries(uint ifd)
            {
                int count = U16(ifd);
                for (uint i = 0; i < count; i++)
                {
                    uint at = ifd + 2 + 12 * i;
                    byte[] value = new byte[4];
                    Array.Copy(_data, at + 8, value, 0, 4);
                    yield return new Entry(U16(at), U16(at + 2), U32(at + 4), value);
                }
            }

            /// <summary>
            /// The single SHORT or LONG value of a tag of the directory.
            /// </summary>
            public uint FindValue(uint ifd, ushort tag)
            {
                var entry = Entries(ifd).First(e => e.Tag == tag);
                return entry.Type == SHORT ? new TiffBytes(Header(entry.Value)).U16(4) : U32Of(entry.Value);
            }

            private byte[] Header(byte[] value)
            {
                return new[] { _data[0], _data[1], (byte)0, (byte)0 }.Concat(value).ToArray();
            }

            public byte[] Bytes(ushort value)
            {
                return Order(BitConverter.GetBytes(value));
            }

            public byte[] Bytes(uint value)
            {
                return Order(BitConverter.GetBytes(value));
            }

            public byte[] Bytes(double value)
            {
                return Order(BitConverter.GetBytes(value));
            }

            private byte[] Order(byte[] bytes)
            {
                if (_little != BitConverter.IsLittleEndian)
                    Array.Reverse(bytes);
                return bytes;
            }
        }
    }
}
