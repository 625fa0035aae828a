/*
 * Turns a set of recorded signals into numbered frames, each frame holding one index entry from
 * each signal at the same position. CreateFrameList picks a strategy from the signals' sample
 * counts and names. Signals with equal counts are zipped directly. Event recordings are aligned to
 * the event stream, with a GPS entry matched to each event by time. Otherwise steady signals are
 * trimmed to start near a leading signal. Each strategy that produces frames ends in
 * ConstructFramesForFlawlessRecording, which zips the aligned sequences position by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Types;
using Telviren.SystemSignals.Interfaces;

namespace Core.Utils.ZenneVik
{
    class TriggeredRecordingFrameBuilder
    {
        private const string GPSSignalName = "GPS";
        private const string RawGPSSignalName = "RawGPS";
        private const string EventSignalName = "$EVT";
        private const string GpppsSignalName = "$GPPPS";
        /// <summary>
        /// Pre-sorted so IsTriggeredRecording can compare it with the sorted dictionary keys using
        /// SequenceEqual.
        /// </summary>
        private static readonly IEnumerable<string> MilerelTriggeredSignals = new List<string>{"$GPGGA", "LadyBug", GPSSignalName }.OrderBy(x => x);
        private readonly IDictionary<string, ITelvirenRecordedSignal> _signals;

        public TriggeredRecordingFrameBuilder(IDictionary<string, ITelvirenRecordedSignal> signals)
        {
            _signals = signals;
        }

        public bool IsTriggeredRecording
        {
            get
            {
                // True only when the key set is exactly these three names, with no extra or
                // missing signal.
                bool isTriggeredRecording = _signals.Keys.OrderBy(x => x).SequenceEqual(MilerelTriggeredSignals);
                // Any key starting with the event prefix, or a $GPPPS key, marks the recording as
                // triggered whatever the other keys are.
                if (!_signals.Any(pair => IsEventSignal(pair.Key)) && !_signals.ContainsKey(GpppsSignalName))
                    return isTriggeredRecording;
                return true;
            }
        }

        private IEnumerable<int> SampleCounts
        {
            get
            {
                // Keyed by signal Id, so two signals sharing an Id make ToDictionary throw. Both
                // the grabbed and the indexed sample counts go into the pool.
                var sampleDictionary = _signals.Values.ToDictionary(x => x.Id, x => new List<int> {x.Grabbed.Samples, x.Indexed.Samples});
                var sampleList = sampleDictionary.Values.SelectMany(x => x);
                // Yields a single value only when every grabbed and indexed count across all
                // signals is the same.
                return sampleList.Distinct();
            }
        }

        public Dictionary<int, List<SerializebleIndexEntry>> CreateFrameList(IEnumerable<SerializebleIndexEntry> entryList)
        {
            var sampleCounts = SampleCounts.ToList();
            var indexSignals = _signals.Values.Select(s => s.Indexed).Cast<ITelvirenSignal<SerializebleIndexEntry>>();

            // One distinct count means every signal already has the same number of entries, so
            // position i in each signal forms frame i.
            if (sampleCounts.Count == 1)
            {
                return ConstructFramesForFlawlessRecording(indexSignals.Cast<IEnumerable<SerializebleIndexEntry>>());
            }

            // Checked before the steadiness test, so event recordings always take the event path
            // even if their intervals are regular.
            if(_signals.Keys.Any(signalName => IsEventSignal(signalName)))
            {
                return ConstructFramesListForEvents();
            }

            bool isUninterrupted = _signals.Values.All(s => IsUninterrupted(s));
            if (isUninterrupted)
            {
                return ConstructFramesByShiftingSignals(indexSignals);
            }

            // An empty result means no strategy applied, whereas the event path returns null when
            // alignment fails.
            return new Dictionary<int, List<SerializebleIndexEntry>>();
        }

        private Dictionary<int, List<SerializebleIndexEntry>> ConstructFramesListForEvents()
        {
            var eventSignal = (ITelvirenSignal<SerializebleIndexEntry>)_signals.First(x => IsEventSignal(x.Key)).Value.Indexed;
            // First throws if no key matches "GPS" case-insensitively, so event recordings need a
            // GPS signal.
            var gpsSignal = (ITelvirenSignal<SerializebleIndexEntry>)_signals.First(x => x.Key.Equals(GPSSignalName, StringComparison.OrdinalIgnoreCase)).Value.Indexed;
            // Drops empty signals and signals whose first entry comes from the RawGPS device. The
            // remaining streams form the columns of the frames.
            var triggeredstreams = _signals.Where(x => ((ITelvirenSignal<SerializebleIndexEntry>)x.Value.Indexed).Any() && !((ITelvirenSignal<SerializebleIndexEntry>)x.Value.Indexed).First().device.Equals(RawGPSSignalName,StringComparison.OrdinalIgnoreCase));
            var notGGA = triggeredstreams.Where(x => !x.Key.Equals(GPSSignalName, StringComparison.OrdinalIgnoreCase));
            
            // Every column already has one entry per event, so only a GPS entry needs to be
            // matched to each event.
            if (notGGA.All(x => x.Value.Indexed.Samples == eventSignal.Count()))
            {
                var sampledContents = notGGA.Select(x => x.Value.Indexed).Cast<IEnumerable<SerializebleIndexEntry>>().ToList();
                    sampledContents.Add(ReconstructGpsSignalForEvents(eventSignal, gpsSignal));

                if (sampledContents.All(x => x.Count() == eventSignal.Count()))
                    return ConstructFramesForFlawlessRecording(sampledContents);
            }
            else
            {
                var sampledContents =
                    notGGA.Select(x => x.Value.Indexed)
                        .ToList()
                    .Cast<ITelvirenSignal<SerializebleIndexEntry>>()
                    .ToList();
                sampledContents.Add(eventSignal);
                // The event signal is added last, so the last sampled list is the one aligned to
                // events.
                IEnumerable<List<SerializebleIndexEntry>> sampledSignals =
                    SignalSampler.IntersectSignals(sampledContents);
                if (sampledSignals == null)
                {
                    if (notGGA.Count() == 1)
                    {
                        // Fallback for a single stream, with a tolerance of one event period. For
                        // example, a 10 Hz event signal gives 1/10 = 0.1 s.
                        sampledSignals = SignalSampler.MatchUpSignals((ITelvirenSignal<SerializebleIndexEntry>)notGGA.First().Value.Indexed, eventSignal, TimeSpan.FromSeconds(1.0 / System.Math.Round(((ITelvirenSignal)eventSignal).Frequency)));
                    }
                    if (sampledSignals == null) {return null;}
                }

                // The lists can only be zipped when each has the same length as the event-aligned
                // list.
                if (sampledSignals.All(x => x.Count() == sampledSignals.Last().Count()))
                {
                    var sampledEvents = sampledSignals.Take(sampledSignals.Count() - 1).Cast<IEnumerable<SerializebleIndexEntry>>().ToList();
                    // The event-aligned list is replaced by its GPS matches, so the frame width
                    // stays the same as the number of sampled lists.
                    sampledEvents.Add(ReconstructGpsSignalForEvents(sampledSignals.Last(), gpsSignal));
                    return ConstructFramesForFlawlessRecording(sampledEvents);
                }
            }
            return null;
        }

        private Dictionary<int, List<SerializebleIndexEntry>> ConstructFramesByShiftingSignals(IEnumerable<ITelvirenSignal<SerializebleIndexEntry>> indexSignals)
        {
            var leadingSignal = GetLeadingSignal();

            List<IEnumerable<SerializebleIndexEntry>> indexList = new List<IEnumerable<SerializebleIndexEntry>>();
            // The leading signal goes first, so its length sets the frame count in
            // ConstructFramesForFlawlessRecording.
            indexList.Add(leadingSignal);

            // Excludes the leading signal by reference, so it is not added twice.
            foreach(var signal in indexSignals.Where(s => s != leadingSignal))
            {
                var array = FixSignalToConformToLeadingSignal(signal, leadingSignal);
                indexList.Add(array);
            }

            return ConstructFramesForFlawlessRecording(indexList);
        }

        /// <summary>
        /// Finds the entry closest in time to the leading signal's first stamp and drops everything
        /// before it. The scan stops at the first offset increase, which relies on stamps rising.
        /// Example: a leading start of 100 ms and stamps 40, 80, 110, 150 give offsets 60, 40, 10,
        /// 40. The scan stops at 150, index is 2, and the result starts at 110.
        /// </summary>
        private IEnumerable<SerializebleIndexEntry> FixSignalToConformToLeadingSignal(ITelvirenSignal<SerializebleIndexEntry> signal, ITelvirenSignal<SerializebleIndexEntry> leadingSignal)
        {
            int index = -1;
            var offsetMilliseconds = double.MaxValue;

            foreach(var point in signal)
            {
                var currentOffset = System.Math.Abs((point.stamp - leadingSignal.First().stamp).TotalMilliseconds);
                // A strict comparison, so on equal offsets the later entry wins.
                if (currentOffset > offsetMilliseconds)
                    break;
                offsetMilliseconds = currentOffset;
                index++;
            }
            
            // For an empty signal index stays -1, and Skip with a negative count returns the whole
            // sequence.
            return signal.Skip(index);
        }

        private ITelvirenSignal<SerializebleIndexEntry> GetLeadingSignal()
        {
            if (_signals.ContainsKey(GPSSignalName))
                return (ITelvirenSignal<SerializebleIndexEntry>)_signals[GPSSignalName].Indexed;

            // Without a "GPS" key, the signal spanning the longest time leads.
            var leadingSignal = _signals.Values.OrderByDescending(x => x.Indexed.StopTime - x.Indexed.StartTime).First();
            return (ITelvirenSignal<SerializebleIndexEntry>)leadingSignal.Indexed;
        }

        private static bool IsUninterrupted(ITelvirenRecordedSignal signal)
        {
            // Steady means every gap lies within 40% and 160% of the average gap. For example, an
            // average of 100 ms requires a minimum above 40 ms and a maximum below 160 ms.
            return signal.Indexed.MaxInterval.TotalMilliseconds < signal.Indexed.AverageInterval.TotalMilliseconds * 1.6 && 
                signal.Indexed.MinInterval.TotalMilliseconds > signal.Indexed.AverageInterval.TotalMilliseconds * 0.4;
        }

        private static bool IsEventSignal(string signalName)
        {
            return signalName.StartsWith(EventSignalName);
        }

        private static Dictionary<int, List<SerializebleIndexEntry>> ConstructFramesForFlawlessRecording(IEnumerable<IEnumerable<SerializebleIndexEntry>> enumerables)
        {
            if(!enumerables.Any())
                return new Dictionary<int, List<SerializebleIndexEntry>>();

            // Only the first sequence's length is used, so callers must supply sequences at least
            // that long.
            var count = enumerables.First().Count();
            var dict = new Dictionary<int, List<SerializebleIndexEntry>>();

            var enumerators = enumerables.Select(s => s.GetEnumerator()).ToList();
            for (int i = 0; i < count; i++)
            {
                var list = new List<SerializebleIndexEntry>();
                foreach(var enumerator in enumerators)
                {
                    enumerator.MoveNext();
                    list.Add(enumerator.Current);
                }
                // Entries within a frame keep the order of the input sequences.
                dict.Add(i, list);
            }
            return dict;
        }

        /// <summary>
        /// Returns one GPS entry per event, chosen as the GPS entry nearest in time. The GPS
        /// pointer only moves forward, so events are expected in time order. With no GPS entries an
        /// empty list is returned, which fails the callers' length checks.
        /// </summary>
        private IEnumerable<SerializebleIndexEntry> ReconstructGpsSignalForEvents(IEnumerable<SerializebleIndexEntry> eventSignal, ITelvirenSignal<SerializebleIndexEntry> gpsSignal)
        {
            List<SerializebleIndexEntry> eventGpsList = new List<SerializebleIndexEntry>();
            var sortedGpgga = gpsSignal.OrderBy(x => x.stamp).ToList();
            if (!sortedGpgga.Any())
                return eventGpsList;

            int gpggaInd = 0;
            for (int j = 0; j < eventSignal.Count(); j++)
            {
                var eventEntry = eventSignal.ElementAt(j);
                SerializebleIndexEntry closeGpggaEntry = sortedGpgga[gpggaInd];
                var startOffset = (eventEntry.stamp - closeGpggaEntry.stamp).Duration();
                while (gpggaInd < sortedGpgga.Count-1)
                {
                    var currentOffset = (eventEntry.stamp - sortedGpgga[gpggaInd+1].stamp).Duration();
                    // Stops once the next GPS entry is farther away. For example, GPS entries at
                    // 0, 1000 and 2000 ms and an event at 1400 ms give offsets 1400, 400 and 600,
                    // so the 1000 ms entry is picked.
                    if (currentOffset > startOffset) break;
                    startOffset = currentOffset;
                    closeGpggaEntry = sortedGpgga[++gpggaInd];
                }
                // The pointer stays on the chosen entry, so the next event starts its search from
                // there.
                eventGpsList.Add(closeGpggaEntry);
            }
            return eventGpsList;
        }
    }
}
