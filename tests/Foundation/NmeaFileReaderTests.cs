/*
 * Writes grabber files with BinaryFormatter and checks that the reader returns the identifier with
 * time-stamped, parsed sentences. It also checks that a missing file, or a file holding another
 * serialized type, raises an exception.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Utils.Types;
using Telviren.NMEA.FileReader;
using Xunit;

namespace Tests.Foundation
{
    public class NmeaFileReaderTests
    {
        [Fact]
        public void GrabberFileGivesParsedPositions()
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "grabber-test.bin"));
            var stamp = new DateTime(2020, 5, 1, 12, 0, 0);
            using (var stream = file.Create())
            {
                var formatter = new BinaryFormatter();
                // Records are serialized back to back into one stream and are expected back in the
                // same order.
                formatter.Serialize(stream, new SerializebleNMEA { NMEAID = "GPS1", stamp = stamp,
                    NMEA = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A" });
                formatter.Serialize(stream, new SerializebleNMEA { NMEAID = "GPS1", stamp = stamp.AddSeconds(1),
                    NMEA = "$GPGGA,123520,5223.000,N,00454.000,W,1,08,0.9,545.4,M,46.9,M,,*5E" });
            }

            var result = GrabberFileReader.ReadGpsReading(file);

            // First holds the identifier; each entry of Second pairs a record's stamp with its
            // parsed sentence.
            Assert.Equal("GPS1", result.First);
            Assert.Equal(2, result.Second.Count);
            Assert.Equal(stamp, result.Second[0].First);
            var rmc = result.Second[0].Second.Summary;
            // Positions come as degrees and minutes: 4807.038 is 48 + 7.038 / 60 = 48.1173, and
            // 01131.000 is 11 + 31 / 60 = 11.516667.
            Assert.Equal(48.1173, rmc.Position.Latitude, 4);
            Assert.Equal(11.516667, rmc.Position.Longitude, 5);
            Assert.Equal(84.4, rmc.Heading, 5);
            Assert.Equal(new DateTime(1994, 3, 23, 12, 35, 19), rmc.UtcDateTime);
            // 00454.000 W gives 4 + 54 / 60 = 4.9, negated for west.
            Assert.Equal(-4.9, result.Second[1].Second.Summary.Position.Longitude, 5);
        }

        [Fact]
        public void MissingGrabberFileIsReported()
        {
            Assert.Throws<FileNotFoundException>(() => GrabberFileReader.ReadGpsReading(new FileInfo("/nonexistent/grabber.bin")));
        }

        [Fact]
        public void GrabberFileOfAnotherTypeIsNotRead()
        {
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), "grabber-other-test.bin"));
            using (var stream = file.Create())
            {
                new BinaryFormatter().Serialize(stream, new System.Collections.ArrayList { "$GPRMC" });
            }

            // An ArrayList where a SerializebleNMEA is asked for must fail with
            // SerializationException.
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => GrabberFileReader.Read<SerializebleNMEA>(file));
        }
    }
}
