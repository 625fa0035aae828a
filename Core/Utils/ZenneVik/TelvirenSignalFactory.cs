/*
 * Builds recorded signals from a list of index entries, each pairing a signal built from the
 * records read back from the file with one built from the index entries themselves. GPS sentence
 * groups are handled first, then device groups; only LadyBug, cam-prefixed and GPS devices produce
 * a signal. For the GPS device, the timestamps are also checked for gaps, and any gaps found are
 * written to files next to the recording.
 */
using Core.Utils.Types;
using Telviren.SystemSignals.Common;
using Telviren.SystemSignals.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Core.Utils.ZenneVik
{
    public static partial class TelvirenSignalFactory
    {
        public static Dictionary<string, ITelvirenRecordedSignal> Create(FileReader reader,
            List<SerializebleIndexEntry> entries)
        {
            var retVal = new Dictionary<string, ITelvirenRecordedSignal>();
            try
            {
                retVal = new Dictionary<string, ITelvirenRecordedSignal>();

                // Groups by first attribute, which holds the sentence type, and also by device;
                // the same entries feed both groupings.
                var dev2list = reader.GroupRawGPSBySentence(entries);

                var device2list = reader.GroupEntriesByDevice(entries);

                foreach (var kvp in dev2list)
                {
                    List<SerializebleGPS> query = null;
                    ITelvirenSignal collected = null;
                    ITelvirenSignal indexed = null;

                    try
                    {
                        // If reading or generating either signal fails, only that sentence is
                        // skipped and the rest still build.
                        query = Fetch<SerializebleGPS>(kvp.Value, reader);
                        collected = SignalGenerator.Generate(query);
                        indexed = SignalGenerator.Generate(kvp.Value);
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Error @ generating signal " + kvp.Key + ", at the telviren SignalFactory");
                        continue;
                    }

                    var signal = new TelvirenRecordedSignal(collected, indexed);
                    // The component Ids are set after the wrapper is created: for a sentence key K
                    // they become K-grabbed and K-indexed, and the wrapper itself gets K.
                    collected.Id = kvp.Key + "-grabbed";
                    indexed.Id = kvp.Key + "-indexed";
                    signal.Id = kvp.Key;
                    retVal.Add(kvp.Key, signal);
                }


                foreach (var kvp in device2list)
                {
                    ITelvirenSignal collected = null;
                    ITelvirenSignal indexed = null;
                    // Image devices have no decoded payload, so one indexed signal serves as both
                    // halves. Because collected and indexed are the same object, its Id ends up as
                    // key-indexed.
                    if (kvp.Key == "LadyBug")
                    {
                         indexed = SignalGenerator.Generate(kvp.Value);
                         collected = indexed;
                    }
                    else if (kvp.Key.StartsWith("cam"))
                    {
                        indexed = SignalGenerator.Generate(kvp.Value);
                        collected = indexed;
                    }
                    else if (kvp.Key.Equals("GPS"))
                    {
                        // GPS reads full SerializebleGPSInfo records, because InvestigateGPS needs
                        // their NMEA text.
                        var query = Fetch<SerializebleGPSInfo>(kvp.Value, reader);
                        collected = SignalGenerator.Generate(query);
                        indexed = SignalGenerator.Generate(kvp.Value);
                        InvestigateGPS(reader, kvp, indexed);
                    }

                    if (collected != null && indexed != null)
                    {
                        var signal = new TelvirenRecordedSignal(collected, indexed);
                        collected.Id = kvp.Key + "-grabbed";
                        indexed.Id = kvp.Key + "-indexed";
                        signal.Id = kvp.Key;
                        // A device key equal to a sentence key already added makes Add throw. The
                        // outer catch prints the exception and returns the signals built up to
                        // that point.
                        retVal.Add(kvp.Key, signal);
                    }
                }

            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            return retVal;
        }

        private static void InvestigateGPS(FileReader reader, KeyValuePair<string, List<SerializebleIndexEntry>> sig, ITelvirenSignal indexed)
        {
            //This method is completely for investigational purpuses:
            // fetch the list of times
            // fetch of holes in it

            try
            {
                // The threshold is frequency × 0.01 × 1.2, so at 10 Hz a jump of more than 0.12 s
                // between consecutive GGA times is recorded.
                var freq = System.Math.Round(indexed.Frequency);
                var fsec = 1.0 * 1.0 / 100;

                var timeList = GpsTime<SerializebleGPSInfo>(sig.Value, reader);
                var differenceList = new List<String>();

                for (int i = 0; i != timeList.Count - 1; i++)
                {
                    var timestampFirst = timeList[i].Second;
                    var timestampSecond = timeList[i + 1].Second;

                    var diff = timestampSecond - timestampFirst;

                    if (diff > freq * fsec * 1.2)
                    {
                        // The missing count assumes 0.1 s spacing: a jump of 0.3 s gives
                        // round((0.3 − 0.1) / 0.1) = 2.
                        var missingNr = System.Math.Round((diff - 1.0 / 10.0) / (1.0 / 10.0)); 
                        // Each row holds the index before the gap, the missing count, and the raw
                        // time strings on both sides of the gap.
                        differenceList.Add(i + "," + missingNr + "," + timeList[i].First + "," + timeList[i + 1].First);
                    }
                }

                // The GPS_Errors folder, the Error.csv file and the Time.txt file holding every
                // timestamp are written only when at least one gap was found.
                if (differenceList.Count > 0)
                {
                    var dir = new DirectoryInfo(Path.Combine(reader.GetFilePath(), "GPS_Errors"));
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }

                    var file = new FileInfo(Path.Combine(dir.FullName, "Error.csv"));
                    var timeFile = new FileInfo(Path.Combine(dir.FullName, "Time.txt"));

                    StreamWriter sw = new StreamWriter(file.FullName);
                    StreamWriter swTime = new StreamWriter(timeFile.FullName);


                    sw.WriteLine("index, nr missing, start time, stop time");
                    foreach(var str in differenceList){
                        sw.WriteLine(str);
                    }

                    foreach (var e in timeList)
                    {
                        swTime.WriteLine(e.First);
                    }

                    sw.Close();
                    swTime.Close();
                }



            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        private static List<Pair<string,double>> GpsTime<T>(List<SerializebleIndexEntry> orderedList, FileReader reader)
        {
            var timestampList = new List<Pair<String, double>>();

            foreach (var ele in orderedList)
            {
                // Only SerializebleGPSInfo is handled; any other T returns an empty list.
                if (typeof(T) == typeof(SerializebleGPSInfo))
                {
                    var itm = reader.GetNextGPSFromStream(ele) as SerializebleGPSInfo;
                    if (itm != null)
                    {
                        // Takes the field between the first and second comma, which is the UTC
                        // time hhmmss.ss in a GGA sentence.
                        int first = itm.NMEA.IndexOf(",");
                        int second = itm.NMEA.IndexOf(",", first + 1);
                        var substring = itm.NMEA.Substring(first + 1, second - first - 1);



                        try
                        {
                            int hours = (int)Int64.Parse(substring.Substring(0, 2));
                            int minutes = (int)Int64.Parse(substring.Substring(2, 2));
                            int seconds = (int)Int64.Parse(substring.Substring(4, 2));
                            int hundreds = (int)Int64.Parse(substring.Substring(7, 2));
                            // The value is seconds since midnight: 123519.45 gives 12 × 3600 + 35
                            // × 60 + 19 + 0.45 = 45319.45. Index 6 is skipped because it holds the
                            // decimal point.
                            double miliSeconds = 3600 * hours + 60 * minutes + seconds + 1.0 * 0.01 * hundreds;

                            timestampList.Add(new Pair<String, double>(substring, miliSeconds));
                        }
                        catch (Exception e)
                        {
                            // An unparsable time is printed and that record is left out of the
                            // list.
                            Console.WriteLine(e);


                        } 
                    }
                }
            }

            return timestampList;

        }
    }
}
