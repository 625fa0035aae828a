/*
 * Splits a triggered recording into one-second intervals, using the $GPGGA entries as pulses, and
 * counts how many entries each camera logged in each interval. The constructor runs everything: it
 * estimates frames per pulse, builds the per-pulse buckets, and then writes one CSV row of counts
 * per bucket into the reader's file path. All steps share the PPS list and the bucket list held in
 * fields.
 */
using Core.Utils.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Core.Utils.ZenneVik
{
    public class PulePerSecondReconstruction
    {

        FileReader _fileReader;
        TriggeredReader _triggeredReader;

        int _frameRateInt;
        double _frameRateDouble;
        List<SerializebleIndexEntry> _ppsSignal;
        List<Dictionary<string, List<SerializebleIndexEntry>>> _rawSignal;

        public PulePerSecondReconstruction(TriggeredReader reader)
        {
            _fileReader = reader.FileReader();
            _triggeredReader = reader;

            _ppsSignal = _triggeredReader.RawGPSSignalsById()["$GPGGA"];

            Init();
        }

        /// <summary>
        /// The order is needed because WriteCSV iterates _rawSignal, which only RawReconstruct
        /// fills.
        /// </summary>
        void Init() {
            DetermineFrameRate();
            RawReconstruct();
            WriteCSV();
        }

        void DetermineFrameRate()
        {
            var frameNumber = new List<int>();

            foreach (var camId in _triggeredReader.CamIds())
            {
                frameNumber.Add(_triggeredReader.SignalsById()[camId].Count);
            }

            var frameRate = frameNumber.Average();

            // The average frame count per camera is divided by the number of pulses: 300 and 310
            // frames with 30 pulses give 305 / 30 ≈ 10.17, which rounds to 10. With no cameras,
            // Average throws InvalidOperationException.
            _frameRateDouble = (double)frameRate / (double)_ppsSignal.Count;
            _frameRateInt = (int)System.Math.Round(_frameRateDouble);
            
        }

        bool IsPPS(SerializebleIndexEntry entry)
        {
            // Membership uses List.Contains, which means the entry's Equals and a linear scan of
            // all pulses for every entry checked.
            return _ppsSignal.Contains(entry);
        }

        void RawReconstruct()
        {
            _rawSignal = new List<Dictionary<string, List<SerializebleIndexEntry>>>();

            bool pulse = false;
            IDictionary<string, List<SerializebleIndexEntry>> tmp = null;

            var devices = new List<string>(_triggeredReader.CamIds());
            devices.Add("$GPGGA");

            foreach (var entry in _triggeredReader.AllEntries())
            {
                 // Each pulse opens a new bucket with an empty list for every camera and for
                 // $GPGGA. Entries that come before the first pulse, or whose device is not
                 // listed, are dropped.
                 if (IsPPS(entry)) //new signal
                 {
                     pulse = true;
                     _rawSignal.Add(new Dictionary<string, List<SerializebleIndexEntry>>());
                     tmp = _rawSignal.Last();
                     foreach (var device in devices)
                     {
                         tmp[device] = new List<SerializebleIndexEntry>();
                     }

                     tmp["$GPGGA"].Add(entry);
                 }
                 else if (pulse && devices.Contains(entry.device)) {
                     tmp[entry.device].Add(entry);
                 }
            }
        }

        void WriteCSV()
        {
            var devices = new List<string>(_triggeredReader.CamIds());
            devices.Add("$GPGGA");

            try
            {
                var path = Path.Combine(_fileReader.GetFilePath(), "PusePerSecondReconstruction.csv");
                StreamWriter writer = new StreamWriter(path);

                foreach (var device in devices)
                {
                    // Every column name is followed by a comma, including the last one, and the
                    // data rows follow the same pattern.
                    writer.Write(device + ",");
                }
                writer.Write(Environment.NewLine);

                 foreach (var entry in _rawSignal)
                 {
                     foreach (var device in devices)
                     {
                         if (entry.ContainsKey(device))
                         {
                             // A row holds entry counts per column, for example 10,10,1, for two
                             // cameras and the pulse itself.
                             writer.Write(entry[device].Count());
                         }
                         else
                         {
                             writer.Write(0);
                         }
                         writer.Write(",");
                     }
                     writer.Write(Environment.NewLine);
                 }
                 

                 writer.Close();
            }
            catch
            {
            }
        }
    }
}
