/*
 * Reads tab-separated navigation logs into Record objects. IsApplanixFile checks whether a file
 * looks like such a log. ReadApplanix loads every line and hands each one to ParseRecord, which
 * drops comment lines and lines without exactly 14 fields. Each line that is kept becomes a record
 * holding a shifted time of day, position, attitude and their standard deviations.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Core.Utils.ZenneVik
{
    /// <summary>
    /// One parsed data line, filled by ParseRecord from columns 1 to 13 in field order.
    /// </summary>
    public class Record
    {
        /// <summary>
        /// Holds only a time of day, with no date, after the offset added in ParseRecord.
        /// </summary>
        public TimeSpan time;

        public double Distance;
        public double Longitude;
        public double Latitude;
        public double Altitude;
        public double Roll;
        public double Pitch;
        public double Heading;
        public double EastingStdDev;
        public double NorthingStdDev;
        public double HeightStdDev;
        public double RollStdDev;
        public double PitchStdDev;
        public double HeadingStdDev;
    }

    public class ApplanixReader
    {        
        public static bool IsApplanixFile(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            String[] lines = File.ReadAllLines(fileName);
            // A file with zero or one lines is rejected before any field is checked.
            if (lines.Length <= 1) return false;
            foreach (string line in lines)
            {
                // Check if is comment
                if (line.StartsWith("#")) continue;
                // Data lines in Applanix files have 14 tab-separated fields
                if (line.Split(new char[] { '\t' }).Length == 14) return true;
            }
            return false;
        }

        /// <summary>
        /// Invariant culture, so numbers with '.' decimals parse the same under any machine locale.
        /// </summary>
        static System.IFormatProvider formatter = System.Globalization.CultureInfo.InvariantCulture;
        List<Record> _records= new List<Record>();

        /// <summary>
        /// Records keep the file's line order. A bad number or timestamp on a 14-field line throws
        /// instead of being skipped.
        /// </summary>
        public static List<Record> ReadApplanix(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName);
            List<Record> records = new List<Record>();
            for (int i = 0; i < lines.Length; i++)
            {
                Record record = ParseRecord(lines[i]);
                if (record != null)
                {
                    records.Add(record);
                }
            }
            return records;
        }

        private static Record ParseRecord(string line)
        {
            if (line.StartsWith("#")) return null; 
            string[] data = line.Split(new char[] { '\t' });
            if (data.Length != 14) return null;
            Record record = new Record();
            DateTime t = DateTime.Parse(data[0]);
            // Only the clock part of data[0] is kept, rebuilt on DateTime.MinValue, so its date is
            // dropped.
            DateTime t2 = DateTime.MinValue;
            t2 = t2.AddHours(t.Hour);
            t2 = t2.AddMinutes(t.Minute);
            t2 = t2.AddSeconds(t.Second);
            t2 = t2.AddMilliseconds(t.Millisecond);
            // This shift can cross midnight, and TimeOfDay then wraps: 23:00:00.500 becomes
            // 01:00:16.500.
            t2 = t2.AddSeconds(7216); 
            record.time = t2.TimeOfDay;
            record.Distance = Double.Parse(data[1], formatter);
            record.Longitude = Double.Parse(data[2], formatter);
            record.Latitude = Double.Parse(data[3], formatter);
            record.Altitude = Double.Parse(data[4], formatter);
            record.Roll = Double.Parse(data[5], formatter);
            record.Pitch = Double.Parse(data[6], formatter);
            record.Heading = Double.Parse(data[7], formatter);
            record.EastingStdDev = Double.Parse(data[8], formatter);
            record.NorthingStdDev = Double.Parse(data[9], formatter);
            record.HeightStdDev = Double.Parse(data[10], formatter);
            record.RollStdDev = Double.Parse(data[11], formatter);
            record.PitchStdDev = Double.Parse(data[12], formatter);
            record.HeadingStdDev = Double.Parse(data[13], formatter);
            return record;
        }
    }
}
