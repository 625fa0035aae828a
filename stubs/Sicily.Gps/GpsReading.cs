// Stand-in for the Sicily GPS library: GpsReading.Parse reads the GGA and RMC sentences of an
// NMEA text into a summary of time, position and heading, and WGS84 hands out the position.
using System;
using System.Globalization;

namespace Sicily.Gps
{
    /// <summary>
    /// A position in degrees, south and west negative.
    /// </summary>
    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    /// <summary>
    /// What the sentences of one reading say together.
    /// </summary>
    public class GpsSummary
    {
        public DateTime UtcDateTime { get; set; }

        public Position Position { get; set; }

        public double Heading { get; set; }

        /// <summary>
        /// True when a sentence reported a valid fix.
        /// </summary>
        public bool HasFix { get; set; }
    }

    /// <summary>
    /// One GPS reading parsed from NMEA sentences.
    /// </summary>
    public class GpsReading
    {
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public GpsSummary Summary { get; private set; }

        private GpsReading()
        {
            Summary = new GpsSummary { Position = new Position() };
        }

        /// <summary>
        /// Parses the sentences of an NMEA text; sentences with a wrong checksum or of other kinds
        /// are passed over.
        /// </summary>
        public static GpsReading Parse(string nmea)
        {
            var reading = new GpsReading();
            foreach (var line in (nmea ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var sentence = line.Trim();
                if (!sentence.StartsWith("$") || !ChecksumMatches(sentence))
                {
                    continue;
                }
                var star = sentence.IndexOf('*');
                var fields = (star < 0 ? sentence.Substring(1) : sentence.Substring(1, star - 1)).Split(',');
                if (fields[0].Length < 5)
                {
                    continue;
                }
                switch (fields[0].Substring(fields[0].Length - 3))
                {
                    case "GGA":
                        reading.ReadGga(fields);
                        break;
                    case "RMC":
                        reading.ReadRmc(fields);
                        break;
                }
            }
            return reading;
        }

        private void ReadGga(string[] f)
        {
            if (f.Length < 7 || f[6] == "0" || f[6].Length == 0)
            {
                return;
            }
            ReadPosition(f[2], f[3], f[4], f[5]);
            var time = ParseTime(f[1]);
            if (time.HasValue && Summary.UtcDateTime == default(DateTime))
            {
                Summary.UtcDateTime = DateTime.SpecifyKind(DateTime.UtcNow.Date + time.Value, DateTimeKind.Utc);
            }
        }

        private void ReadRmc(string[] f)
        {
            if (f.Length < 10 || f[2] != "A")
            {
                return;
            }
            ReadPosition(f[3], f[4], f[5], f[6]);
            double heading;
            if (double.TryParse(f[8], NumberStyles.Float, Invariant, out heading))
            {
                Summary.Heading = heading;
            }
            DateTime date;
            var time = ParseTime(f[1]);
            if (time.HasValue && DateTime.TryParseExact(f[9], "ddMMyy", Invariant, DateTimeStyles.None, out date))
            {
                Summary.UtcDateTime = DateTime.SpecifyKind(date + time.Value, DateTimeKind.Utc);
            }
        }

        private void ReadPosition(string lat, string ns, string lon, string ew)
        {
            double latitude, longitude;
            if (ParseDegrees(lat, 2, out latitude) && ParseDegrees(lon, 3, out longitude))
            {
                Summary.Position.Latitude = ns == "S" ? -latitude : latitude;
                Summary.Position.Longitude = ew == "W" ? -longitude : longitude;
                Summary.HasFix = true;
            }
        }

        /// <summary>
        /// Reads (d)ddmm.mmmm into degrees.
        /// </summary>
        private static bool ParseDegrees(string text, int degreeDigits, out double degrees)
        {
            degrees = 0;
            double minutes;
            int whole;
            if (text.Length <= degreeDigits
                || !int.TryParse(text.Substring(0, degreeDigits), NumberStyles.None, Invariant, out whole)
                || !double.TryParse(text.Substring(degreeDigits), NumberStyles.Float, Invariant, out minutes))
            {
                return false;
            }
            degrees = whole + minutes / 60.0;
            return true;
        }

        private static TimeSpan? ParseTime(string text)
        {
            double seconds;
            if (text.Length < 6 || !double.TryParse(text.Substring(4), NumberStyles.Float, Invariant, out seconds))
            {
                return null;
            }
            return new TimeSpan(int.Parse(text.Substring(0, 2), Invariant), int.Parse(text.Substring(2, 2), Invariant), 0)
                   + TimeSpan.FromSeconds(seconds);
        }

        private static bool ChecksumMatches(string sentence)
        {
            var star = sentence.IndexOf('*');
            if (star < 0)
            {
                return true;
            }
            var sum = 0;
            for (var i = 1; i < star; i++)
            {
                sum ^= sentence[i];
            }
            int given;
            return int.TryParse(sentence.Substring(star + 1).Trim(), NumberStyles.HexNumber, Invariant, out given) && given == sum;
        }
    }

    /// <summary>
    /// The WGS84 position of a reading.
    /// </summary>
    public static class WGS84
    {
        public static bool Latitude(GpsReading reading, out double latitude)
        {
            latitude = reading.Summary.Position.Latitude;
            return reading.Summary.HasFix;
        }

        public static bool Longtitude(GpsReading reading, out double longitude)
        {
            longitude = reading.Summary.Position.Longitude;
            return reading.Summary.HasFix;
        }
    }
}
