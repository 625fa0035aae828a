/*
 * Groups a list of index entries through the wrapped file reader and works out which trigger kinds
 * the data holds. Init stores the entries, has Read build three groupings (raw GPS by sentence,
 * devices by frequency, entries by device), then has DetermineTriggers inspect the raw GPS keys.
 * If a PPS group is found, a PulePerSecondReconstruction is built with this instance. The
 * accessors return null until Init has run Read, and Init discards any exception it catches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Types;

namespace Core.Utils.ZenneVik
{
    public class TriggeredReader
    {
        /// <summary>
        /// A raw GPS group with exactly this key makes DetermineTriggers add PPS.
        /// </summary>
        public const string PULSE_PER_SECOND_ID = "$GPGGA";
        /// <summary>
        /// Every raw GPS group whose key starts with this prefix counts as an event group.
        /// </summary>
        public const string EVENT_ID = "$EVT";

        public enum TRIGGER_TYPES
        {
            PPS,
            EVT
        }


        /// <summary>
        /// DetermineTriggers rebuilds this list, adding PPS then EVT, each at most once.
        /// </summary>
        private List<TRIGGER_TYPES> _triggers;

        private FileReader _fileReader;
        private List<SerializebleIndexEntry> _allEntries;

        private List<string> _eventGroups;
        private IDictionary<int, List<string>> _signalByFrequecy;
        private IDictionary<string, List<SerializebleIndexEntry>> _signalsById;
        private IDictionary<string, List<SerializebleIndexEntry>> _rawGpsGroups;


        public TriggeredReader(FileReader reader)
        {

            this._fileReader = reader;
        }
        public IDictionary<int, List<string>> SignalsByFrequency()
        {
            return _signalByFrequecy;
        }

        public IDictionary<string, List<SerializebleIndexEntry>> SignalsById()
        {
            return _signalsById;
        }
       
        public IDictionary<string, List<SerializebleIndexEntry>> RawGPSSignalsById()
        {
            return _rawGpsGroups;
        }

        public FileReader FileReader()
        {
            return _fileReader;
        }




        public List<SerializebleIndexEntry> AllEntries()
        {
            return this._allEntries;
        }

        public List<String> CamIds()
        {
            // Matches keys that start with "cam", such as "cam1", or equal "LadyBug" exactly; it
            // throws if Init has not set the groupings.
            return this._signalsById.Where(x => x.Key.StartsWith("cam") || x.Key.Equals("LadyBug")).Select(y => y.Key).ToList();
        }

        public void Init(List<SerializebleIndexEntry> entries)
        {
            try
            {
                _allEntries = entries;
                Read();
                // This must follow Read, because it reads _rawGpsGroups.
                DetermineTriggers();
                if (_triggers.Contains(TRIGGER_TYPES.PPS))
                {
                    // The reconstruction receives this instance after the groupings and triggers
                    // are set; the new object is not kept.
                    new PulePerSecondReconstruction(this);
                }
            }
            catch (Exception e)
            {
            }
        }
        private void Read()
        {
            try
            {
                this._rawGpsGroups = _fileReader.GroupRawGPSBySentence(_allEntries);
                this._signalByFrequecy = _fileReader.GroupDevicesByFrequency(_allEntries,false);
                this._signalsById = _fileReader.GroupEntriesByDevice(_allEntries);
            }
            catch
            {
                // The grouping error is replaced by a generic message without the original
                // exception, and Init then discards it.
                throw new Exception("Sorting exception on the List<SerializebleIndexEntry>");
            }
        }

        private void DetermineTriggers()
        {
            _triggers = new List<TRIGGER_TYPES>();
            if (_rawGpsGroups.ContainsKey(PULSE_PER_SECOND_ID))
                _triggers.Add(TRIGGER_TYPES.PPS);
            // For example, the keys "$EVT1" and "$EVT2" both land here.
            _eventGroups = _rawGpsGroups.Where(x => x.Key.StartsWith(EVENT_ID)).Select(y => y.Key).ToList();
            if (_eventGroups.Count > 0)
                _triggers.Add(TRIGGER_TYPES.EVT);
        }

       
        
       
    }
}
