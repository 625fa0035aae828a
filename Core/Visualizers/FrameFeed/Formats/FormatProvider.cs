using System.Collections.Generic;

namespace Core.Visualizers.FrameFeed.Formats
{
    public static class FormatProvider
    {
        public enum Formats
        {
            NMEA,
            CSV
        }

        /// <summary>
        /// Every call builds new instances; the control uses these only for names and descriptions.
        /// </summary>
        public static Dictionary<Formats, IFormat> Available()
        {
            return new Dictionary<Formats, IFormat>
            {
                {Formats.NMEA, new NmeaFormat()},
                {Formats.CSV, new CsvFormat()}
            };
        }

        internal static IFormat Create(Formats format)
        {
            switch (format)
            {
                case Formats.NMEA:
                    return new NmeaFormat();
                case Formats.CSV:
                    return new CsvFormat();
            }
            // Enum values without a case give null.
            return null;
        }
    }
}
