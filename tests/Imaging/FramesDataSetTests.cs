/*
 * Round-trips the typed FramesDataSet through XML. A recording with two GPS locations and one
 * image per location is written out and read into a fresh set. The Location table alone is also
 * written with its schema and read into a fresh table. The tests check that typed accessors return
 * the stored values and that null columns report as null.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Core.Models;
using Xunit;

namespace Tests.Imaging
{
    public class FramesDataSetTests
    {
        private static readonly DateTime Start = new DateTime(2020, 5, 4, 10, 0, 0);

        /// <summary>
        /// The first image row is added untyped with a long offset, the second through the typed
        /// AddImageRow with a decimal one. Both read back as decimal Offset values.
        /// </summary>
        private static FramesDataSet Recording(Guid first, Guid second)
        {
            var set = new FramesDataSet();
            // Untyped adds, in column order, as the recording reader fills the set.
            set.Tables["Location"].Rows.Add(first, 52.1, 4.3, Start, 90d, 5d, 90d, 1d, 7, 0d, 0d, "$GPGGA,1");
            // The last column, NMEA, is null on the second location; IsNMEANull checks this after
            // the read.
            set.Tables["Location"].Rows.Add(second, 52.2, 4.4, Start.AddSeconds(1), 91d, 6d, 91d, 1d, 8, 0d, 0d, null);
            set.Tables["Image"].Rows.Add(Guid.NewGuid(), first, "/", "cam1.jpg", 1024L);
            set.Image.AddImageRow(Guid.NewGuid(), set.Location[1], "/", "cam1.jpg", 2048m);
            return set;
        }

        [Fact]
        public void FramesXmlIsReadBackIntoTypedRows()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            var stream = new MemoryStream();
            Recording(first, second).WriteXml(stream);
            // Rewound so ReadXml starts at the first byte.
            stream.Position = 0;

            var read = new FramesDataSet();
            read.ReadXml(stream);

            Assert.Equal(2, read.Location.Count);
            Assert.Equal(52.2, read.Location[1].Lattitude);
            Assert.Equal(Start.AddSeconds(1), read.Location[1].Stamp);
            Assert.Equal((byte)7, read.Location[0].NumberOfSatallites);
            // Select takes a filter expression over the GUID column; its result is cast to the
            // typed rows.
            var found = (FramesDataSet.LocationRow[])read.Location.Select("GUID = '" + second + "'");
            Assert.Equal(4.4, found.Single().Longtitude);
            FramesDataSet.ImageRow image = read.Image.Single(x => x.Location == second);
            Assert.Equal(2048m, image.Offset);
            Assert.Equal(1024L, (long)read.Image.First(x => x.Location == first).Offset);
            Assert.False(read.Location[0].IsNMEANull());
            Assert.True(read.Location[1].IsNMEANull());
            Assert.True(read.Location[1].IsQwNull());
            // Reading a null column through its typed property throws instead of returning null.
            Assert.Throws<StrongTypingException>(() => read.Location[1].NMEA);
        }

        [Fact]
        public void LocationTableGoesThroughItsOwnXmlWithSchema()
        {
            var stream = new MemoryStream();
            // WriteSchema puts the table's schema in the stream ahead of its rows.
            Recording(Guid.NewGuid(), Guid.NewGuid()).Location.WriteXml(stream, XmlWriteMode.WriteSchema, true);
            stream.Position = 0;

            var table = new FramesDataSet.LocationDataTable();
            table.ReadXml(stream);

            Assert.Equal(2, table.Count);
            Assert.Equal("$GPGGA,1", table.First().NMEA);
            Assert.Equal(6d, table[1].Altitude);
        }
    }
}
