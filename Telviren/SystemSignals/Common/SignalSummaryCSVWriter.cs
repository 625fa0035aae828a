#region Using Directives

using Telviren.SystemSignals.Interfaces;

using System.Collections.Generic;
using System.Globalization;
using System.IO;

using System;
#endregion


namespace Telviren.SystemSignals.Common
{
    /// <summary>
    /// Helper to write a summarize of recorded signals to a CSV file.
    /// </summary>
    public static class SignalSummaryCSVWriter
    {
        /// <summary>
        /// Writes the specified file.
        /// </summary>
        /// <param name="f">The f.</param>
        /// <param name="signals">The signals.</param>
        public static void Write(FileInfo f, IDictionary<string, ITelvirenRecordedSignal> signals)
        {
            // write header
            string[] headerItems = new string[]{
                        "Name",
                        "Start Time",
                        "Stop Time",
                        "Samples",
                        "Frequency",
                        "Average Interval",
                        "Max Interval",
                        "Min Interval"
                               };

            // The file is opened for overwrite and closed only at the end, so an exception in a
            // row leaves it unclosed and partly written.
            StreamWriter sw = new StreamWriter(f.FullName);
            foreach (string header in headerItems)
            {
                // Each header cell is followed by a comma, so the header row ends with a trailing
                // empty column that the data rows lack.
                sw.Write(header + ",");
            }
            sw.Write(System.Environment.NewLine);

            ITelvirenSignal grabbed;
            ITelvirenSignal indexed;

            // write contents
            foreach (KeyValuePair<string, ITelvirenRecordedSignal> entry in signals)
            {
                grabbed = entry.Value.Grabbed;
                indexed = entry.Value.Indexed;

                // Each dictionary entry yields two rows, grabbed then indexed; the dictionary key
                // itself is not written, the Name column holds the signal Id.
                sw.WriteLine(CSVLine(grabbed));
                sw.WriteLine(CSVLine(indexed));

            }
            sw.Close();
        }

        /// <summary>
        /// Builds a CSVLine selecting the needed items.
        /// </summary>
        /// <param name="signal">The signal.</param>
        /// <returns></returns>
        private static string CSVLine(ITelvirenSignal signal)
        {
            string line = "";

            // An Id that contains a comma is written unquoted and shifts every following column of
            // that row.
            line += signal.Id.ToString(CultureInfo.InvariantCulture) + ",";
            line += FormatTime(signal.StartTime) + ",";
            line += FormatTime(signal.StopTime) + ",";
            line += signal.Samples.ToString(CultureInfo.InvariantCulture) + ",";
            line += signal.Frequency.ToString(CultureInfo.InvariantCulture) + ",";
            // The intervals use the TimeSpan default format, e.g. 00:00:00.0400000 for 40 ms, and
            // are not passed an explicit culture.
            line += signal.AverageInterval + ",";
            line += signal.MaxInterval + ",";
            line += signal.MinInterval;

            return line;
        }

        /// <summary>
        /// Formats the time.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns></returns>
        private static string FormatTime(DateTime time)
        {
            // The date and the 24-hour time with milliseconds, independent of the culture; 2 March
            // 2019 12:03:07 with 45 ms gives "2019-03-02 12:03:07.045".
            return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

    }

}
