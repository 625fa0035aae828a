/*
 * Aligns several sampled signals in time. IntersectSignals requires every signal to share one
 * rounded frequency. It finds a start and an end where every signal has stamps within half a frame
 * of each other, then clips each signal to that span with SampleSignal. Start and end use the same
 * windowed search, FindStartOrEndTime with CollectStampsWindow, over stamps tagged with their
 * signal's position. MatchUpSignals pairs two sequences by nearest stamp, and
 * BuildIntersectedSignalsFromBins trims a sequence of bins to those spanning all signals.
 */
using Core.Utils.Algorithms;
using Core.Utils.Types;
using Telviren.SystemSignals.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.ZenneVik
{
    class SignalSampler
    {
        /// <summary>
        /// Passes a range built from the smallest StartTime and the smallest StopTime across the
        /// signals.
        /// </summary>
        internal static IEnumerable<List<SerializebleIndexEntry>> IntersectSignals(IEnumerable<ITelvirenSignal<SerializebleIndexEntry>> signals)
        {
            return IntersectSignals(
                signals,
                new TimeRange(
                    signals.Min(x => x.StartTime),
                    signals.Min(x => x.StopTime)));
        }

        internal static IEnumerable<List<SerializebleIndexEntry>> IntersectSignals(IEnumerable<ITelvirenSignal<SerializebleIndexEntry>> signals, TimeRange range)
        {

            // Frequencies are rounded to whole hertz before comparing, so 49.6 and 50.4 both count
            // as 50, while a mix such as 50 and 100 throws.
            var freq = signals.Select(x => (int)System.Math.Round(x.Frequency)).Distinct();
            if (freq.Count() != 1)
                throw new NotImplementedException("Cannot intersect signals with different frequencies");

            // Frame length is in seconds: 50 Hz gives 0.02 s, so the inlier range used in the
            // search is 0.01 s.
            var frameLength = 1d / freq.First();

            // Start and end are searched separately; either search throws ArgumentException when
            // no window covers all signals.
            var startTime = FindStartTime(signals.Cast<IEnumerable<SerializebleIndexEntry>>(), frameLength);
            var endTime = FindEndTime(signals.Cast<IEnumerable<SerializebleIndexEntry>>(), frameLength);

            var mergedSignals = new List<List<SerializebleIndexEntry>>();
            foreach (var signal in signals)
            {
                mergedSignals.Add(
                    new List<SerializebleIndexEntry>(
                        SampleSignal(signal, new TimeRange(startTime, endTime))));
            }
            // Clipping to one span can still give different counts when a signal has gaps or extra
            // samples, and then null is returned instead of misaligned lists.
            var sampleCountIsEqual = mergedSignals.Select(x => x.Count()).Distinct().Count() == 1;
            if (!sampleCountIsEqual)
                return null;

            return mergedSignals;
        }

        private static DateTime FindStartTime(IEnumerable<IEnumerable<SerializebleIndexEntry>> signals, double frameLength)
        {
            // Each stamp carries its signal's position so a window can tell which signals it
            // covers; ascending order makes the first qualifying window the earliest.
            var allStamps = signals.SelectMany((x, index) => x.Select(sample => new KeyValuePair<int, DateTime>(index, sample.stamp))).OrderBy(x => x.Value).ToList();

            var frameHalfLength = frameLength / 2;
            var signalCount = signals.Count();
            return FindStartOrEndTime(allStamps, frameHalfLength, signalCount, true);
        }

        private static DateTime FindEndTime(IEnumerable<IEnumerable<SerializebleIndexEntry>> signals, double frameLength)
        {
            // Descending order makes the search meet the latest common point first.
            var allStamps = signals.SelectMany((x, index) => x.Select(sample => new KeyValuePair<int, DateTime>(index, sample.stamp))).OrderByDescending(x => x.Value).ToList();

            var frameHalfLength = frameLength / 2;
            var signalCount = signals.Count();
            return FindStartOrEndTime(allStamps, frameHalfLength, signalCount, false);
        }

        /// <summary>
        /// Walks the sorted stamps, collecting around each one up to signalCount neighbours within
        /// inlierRange seconds, and stops at the first window drawn from signalCount distinct
        /// signals. For example, with three signals at 50 Hz and stamps at 0.000, 0.004 and 0.008
        /// s, all lie within 0.01 s, so a start search returns 0.000.
        /// </summary>
        private static DateTime FindStartOrEndTime(List<KeyValuePair<int, DateTime>> allStamps, double inlierRange, int signalCount, bool startTime)
        {
            bool success = false;
            DateTime returnTime = DateTime.MinValue;
            for (int i = 1; i < allStamps.Count; i++)
            {
                var window = CollectStampsWindow(allStamps, i, signalCount, inlierRange);

                // Grouping by signal position means two stamps from one signal count once, so a
                // window filled by a single dense signal does not qualify.
                var matchedStampsCount = window.GroupBy(x => x.Key).Count();

                if (matchedStampsCount == signalCount)
                {
                    success = true;
                    returnTime = startTime ? 
                        window.Min(x => x.Value) : 
                        window.Max(x => x.Value);
                    break;
                }
            }

            if (!success)
                throw new ArgumentException("Cannot find a suitable start time for the provided signals");
            return returnTime;
        }


        /// <summary>
        /// Grows the window by taking the nearer of the next earlier and next later neighbour, and
        /// only neighbours within inlierRange seconds of the centre. Because the list is sorted,
        /// once one side's neighbour is out of range it stays out, and the loop ends when both
        /// sides are blocked.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, DateTime>> CollectStampsWindow(List<KeyValuePair<int, DateTime>> allStamps, int index, int size, double inlierRange)
        {
            int upDiff = 1, downDiff = 1;
            var window = new List<KeyValuePair<int, DateTime>>();
            window.Add(allStamps[index]);

            while (window.Count < size)
            {
                bool canAddBefore = index - upDiff >= 0;
                bool canAddAfter = index + downDiff < allStamps.Count;

                if (canAddBefore && (allStamps[index].Value - allStamps[index - upDiff].Value).Duration().TotalSeconds > inlierRange)
                    canAddBefore = false;

                if (canAddAfter && (allStamps[index].Value - allStamps[index + downDiff].Value).Duration().TotalSeconds > inlierRange)
                    canAddAfter = false;

                if (canAddBefore && canAddAfter)
                {
                    // A tie goes to the later neighbour.
                    if ((allStamps[index].Value - allStamps[index - upDiff].Value).Duration() <
                        (allStamps[index].Value - allStamps[index + downDiff].Value).Duration())
                    {
                        window.Add(allStamps[index - upDiff]);
                        upDiff++;
                    }
                    else
                    {
                        window.Add(allStamps[index + downDiff]);
                        downDiff++;
                    }
                }
                else if (canAddBefore)
                {
                    window.Add(allStamps[index - upDiff]);
                    upDiff++;
                }
                else if (canAddAfter)
                {
                    window.Add(allStamps[index + downDiff]);
                    downDiff++;
                }
                else
                    break;

            }
            return window;
        }

        /// <summary>
        /// Lazily yields, in the signal's own order, the samples whose stamp lies in the range,
        /// with both ends inclusive.
        /// </summary>
        internal static IEnumerable<SerializebleIndexEntry> SampleSignal(ITelvirenSignal<SerializebleIndexEntry> signal, TimeRange timeRange)
        {
            foreach (var sample in signal)
            {
                if (sample.stamp >= timeRange.Start &&
                    sample.stamp <= timeRange.End)
                    yield return sample;
            }
        }

        /// <summary>
        /// Bins hold pairs of a signal position and an entry. The output has one list per signal,
        /// filled from the first bin holding every signal through the last such bin; bins in
        /// between are copied even if incomplete. It returns signalCount empty lists when no bin is
        /// complete.
        /// </summary>
        private static IEnumerable<List<SerializebleIndexEntry>> BuildIntersectedSignalsFromBins(IEnumerable<List<KeyValuePair<int, SerializebleIndexEntry>>> bins, int signalCount)
        {
            var intersectedSignals = new List<List<SerializebleIndexEntry>>();
            for (int i = 0; i < signalCount; i++)
                intersectedSignals.Add(new List<SerializebleIndexEntry>());

            var beginIndex = FindFirstCompleteBin(bins, signalCount);
            // The count from the back is turned into a forward index: with 10 bins and reverse
            // index 2, endIndex is 10 - 1 - 2 = 7.
            var endIndex = bins.Count() - 1 - FindFirstCompleteBin(bins.Reverse(), signalCount);

            var orderedBins = bins.ToList();

            if (beginIndex == -1 || endIndex == -1)
                return intersectedSignals;

            for (int i = beginIndex; i <= endIndex; i++)
            {
                var bin = orderedBins[i];

                foreach (var entry in bin)
                {
                    intersectedSignals[entry.Key].Add(entry.Value);
                }
            }

            return intersectedSignals;
        }

        /// <summary>
        /// Gives the zero-based position of the first bin whose entries cover signalCount distinct
        /// signals, or -1.
        /// </summary>
        private static int FindFirstCompleteBin(IEnumerable<List<KeyValuePair<int, SerializebleIndexEntry>>> bins, int signalCount)
        {
            int returnValue = 0;
            foreach (var bin in bins)
            {
                if (bin.Select(x => x.Key).Distinct().Count() == signalCount)
                    return returnValue;
                returnValue++;
            }

            return -1;
        }

        /// <summary>
        /// Both inputs are sorted by stamp. For each entry of first, one cursor into second moves
        /// forward while the next entry is no farther away. It never moves back, so one entry of
        /// second may pair with several. Pairs strictly closer than tolerance go to the same index
        /// of result[0] and result[1].
        /// </summary>
        internal static IEnumerable<List<SerializebleIndexEntry>> MatchUpSignals(IEnumerable<SerializebleIndexEntry> first, IEnumerable<SerializebleIndexEntry> second, TimeSpan tolerance)
        {
            first = first.OrderBy(x => x.stamp);
            second = second.OrderBy(x => x.stamp);
            var secondAsList = second.ToList();

            var result = new List<List<SerializebleIndexEntry>>();
            result.Add(new List<SerializebleIndexEntry>());
            result.Add(new List<SerializebleIndexEntry>());

            var secondCounter = 0;
            foreach (var firstEntry in first)
            {
                // For example, with first at 0 and 10 ms and second at 1, 9 and 20 ms, 0 pairs
                // with 1, and 10 moves the cursor to 9 and stops because 20 is farther.
                var dist = (secondAsList[secondCounter].stamp - firstEntry.stamp).Duration();

                while (secondCounter < (secondAsList.Count - 1))
                {
                    var newDist = (secondAsList[secondCounter + 1].stamp - firstEntry.stamp).Duration();
                    // Equal distances let the cursor advance, so a tie goes to the later entry.
                    if (newDist > dist)
                        break;

                    dist = newDist;
                    secondCounter++;
                }

                if (dist < tolerance)
                {
                    result[0].Add(firstEntry);
                    result[1].Add(secondAsList[secondCounter]);
                }
            }

            return result;
        }


    }
}
