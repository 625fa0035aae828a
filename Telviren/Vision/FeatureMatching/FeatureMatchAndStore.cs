/*
 * Matches the SURF features of one frame against the frames that follow it and stores every match
 * as a PersistableFeatureMatch. Process with a feature list and a list of comparison lists hands
 * each pair to the private Process through TelvirenParallel.EachParallel. The parameterless
 * Process instead steps from StartFrame to StopFrame and loads features itself with GetFeatures.
 * Both paths convert stored rows to IFeature, keep per-frame maps from each converted feature back
 * to its row, match with a new SURFFeatureTracker and pass the results to Store, which turns them
 * back into stored ids. Store treats CurrentFrame as the source frame, so it must not change while
 * a batch is being stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.MachineLearning.SURFTracking;
using Telviren.MachineLearning.BasicTypes;
using Telviren.DataHandling.ORM.BasicTypes;
using Telviren.DataHandling.ORM.Converters;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Queries;
using Core.Utils.Types;
using Core.Utils.ParallelProcessing;

namespace Telviren.Vision.FeatureMatching
{
    public class FeatureMatchAndStore
    {
        /// <summary>
        /// The parallel path passes the comparison frame id, while the sequential path passes a
        /// running count within the current frame.
        /// </summary>
        public Action<int> NotifySubMatch;
        public Action<int> NotifyMatch;
        public Action<int> NeedMoreFeatures;

        /// <summary>
        /// For each frame id, maps each converted IFeature to the row it came from; Store can only
        /// find matches made from these same instances.
        /// </summary>
        Dictionary<int, Dictionary<IFeature, PersistableSurfFeature>> _relations;
        public bool Stop { get; set; }
        public int StartFrame { get; set; }
        public int StopFrame { get; set; }
        public int CurrentFrame { get; set; }
        public int CurrentCam { get; set; }
        public int NrOfComparisons { get; set; }

        public IPersistenceProvider DataHandler { get; set; }

        /// <summary>
        /// Guards _ifeaturesDict and _relations. Store takes _dataTransactionLock and then this
        /// lock, and the private Process takes only this one, so the two are never nested the other
        /// way round.
        /// </summary>
        object _persitTofeatLock = new object();
        object _dataTransactionLock = new object();
        /// <summary>
        /// Converted lists are cached per frame, so a frame is converted once while it stays inside
        /// the comparison window.
        /// </summary>
        Dictionary<int, List<IFeature>> _ifeaturesDict = new Dictionary<int, List<IFeature>>();

        public FeatureMatchAndStore()
        {
            StartFrame = 1;
            // With StopFrame left at -1, the parameterless Process stops on its first pass.
            StopFrame = -1;
            _relations = new Dictionary<int, Dictionary<IFeature, PersistableSurfFeature>>();
        }

        public void Process(List<PersistableSurfFeature> lhs, List<List<PersistableSurfFeature>> rhs)
        {
            if (lhs == null || lhs.Count == 0)
                return;

            // The frame of the first lhs feature becomes the source frame that Store uses for
            // every pair.
            CurrentFrame = (int)lhs.First().FrameId;
            PruneListWithNrOfFrames();

            // A batch whose comparison count differs from NrOfComparisons is dropped, after the
            // cache has already been pruned for this frame.
            if (rhs.Count != NrOfComparisons)
                return;

            List<Pair<List<PersistableSurfFeature>, List<PersistableSurfFeature>>> pairs = rhs.Select(
                x => new Pair<List<PersistableSurfFeature>, List<PersistableSurfFeature>>(lhs, x)).ToList();

            TelvirenParallel.EachParallel(pairs, Process);
        }

        public void PruneListWithNrOfFrames()
        {
            foreach (int frameKey in _relations.Keys.ToList())
            {
                // With NrOfComparisons 3 and CurrentFrame 10, frame 6 is dropped because 9 < 10,
                // while frame 7 stays.
                if (frameKey + NrOfComparisons < CurrentFrame)
                {
                    _relations.Remove(frameKey);
                    _ifeaturesDict.Remove(frameKey);
                }
            }
        }

        /// <summary>
        /// Unlike PruneListWithNrOfFrames, this clears only _relations and removes every frame
        /// before CurrentFrame.
        /// </summary>
        public void PruneList()
        {
            foreach (int frameKey in _relations.Keys.ToList())
            {
                if (frameKey < CurrentFrame)
                    _relations.Remove(frameKey);
            }
        }

        void Process(Pair<List<PersistableSurfFeature>, List<PersistableSurfFeature>> pair)
        {
            List<PersistableSurfFeature> lhs = pair.first;
            List<PersistableSurfFeature> rhs = pair.second;
            // A comparison frame without features yields no matches.
            if (rhs.Count == 0)
                return;
            int lhsFrameKey = (int)lhs.First().FrameId;
            int rhsFrameKey = (int)rhs.First().FrameId;

            List<IFeature> lhsFeatures, rhsFeatures;
            lock (_persitTofeatLock)
            {
                // The conversion and its relation are built together under the lock, so Store
                // looks up the same IFeature instances that the matcher receives.
                if (!_ifeaturesDict.ContainsKey(lhsFrameKey))
                {
                    List<IFeature> lhsConverted = IFeaturePersistableSurfFeatures.ConvertTo(lhs);
                    _ifeaturesDict.Add(lhsFrameKey, lhsConverted);
                    CreateRelation(lhsFrameKey, lhsConverted, lhs);
                }

                if (!_ifeaturesDict.ContainsKey(rhsFrameKey))
                {
                    List<IFeature> rhsConverted = IFeaturePersistableSurfFeatures.ConvertTo(rhs);
                    _ifeaturesDict.Add(rhsFrameKey, rhsConverted);
                    CreateRelation(rhsFrameKey, rhsConverted, rhs);
                }

                lhsFeatures = _ifeaturesDict[lhsFrameKey];
                rhsFeatures = _ifeaturesDict[rhsFrameKey];
            }
            // Matching runs outside the lock, so several pairs can match at the same time.
            List<IFeatureMatch> matches = MatchFeatures(lhsFeatures, rhsFeatures);

            Store(matches, rhsFrameKey);

            if (NotifySubMatch != null)
                NotifySubMatch(rhsFrameKey);
        }

        /// <summary>
        /// With CurrentFrame 5 and NrOfComparisons 2, frame 5 is compared with 6 and 7 and then 6
        /// becomes the source. The inner loop ends only on equality, so NrOfComparisons must not be
        /// negative.
        /// </summary>
        public void Process()
        {
            CurrentFrame = StartFrame;
            int nrOfComparisons = NrOfComparisons;
            int matchCount = 0;
            int subMatchCount = 0;
            while (!Stop)
            {
                subMatchCount = 0;
                // Only frames before the current one are dropped, so comparison frames loaded on
                // the previous pass stay cached.
                foreach (int frameKey in _relations.Keys.ToList())
                {
                    if (frameKey < CurrentFrame)
                        _relations.Remove(frameKey);
                }

                if (CurrentFrame >= StopFrame)
                    Stop = true;
                else
                {
                    List<IFeature> lhsFeatures = GetFeatures(CurrentFrame, CurrentCam);
                    for (int i = (CurrentFrame + 1); i != (nrOfComparisons + 1 + CurrentFrame); i++)
                    {
                        List<IFeature> rhsFeatures = GetFeatures(i, CurrentCam);
                        List<IFeatureMatch> matches = MatchFeatures(lhsFeatures, rhsFeatures);

                        Store(matches, i);

                        if (NotifySubMatch != null)
                            NotifySubMatch(++subMatchCount);
                    }
                }
                // CurrentFrame advances and NotifyMatch fires even on the pass that sets Stop.
                CurrentFrame++;

                if (NotifyMatch != null)
                    NotifyMatch(++matchCount);
            }
        }

        public List<IFeature> GetFeatures(int frameKey, int camid)
        {
            // A cache hit builds a new list over the same IFeature instances, so Store's lookups
            // still work.
            if (_relations.ContainsKey(frameKey))
                return _relations[frameKey].Keys.ToList();

            ICriteria<PersistableSurfFeature> criteria = DataHandler.CreateCriteria<PersistableSurfFeature>();
            criteria.Add(Restrictions<PersistableSurfFeature>.Eq(x => x.CamId, camid));
            criteria.Add(Restrictions<PersistableSurfFeature>.Eq(x => x.FrameId, frameKey));
            List<PersistableSurfFeature> features = criteria.List().ToList();

            List<IFeature> converted = IFeaturePersistableSurfFeatures.ConvertTo(features);
            CreateRelation(frameKey, converted, features);
            return converted;
        }

        public List<IFeatureMatch> MatchFeatures(List<IFeature> lhsFeatures, List<IFeature> rhsFeatures)
        {
            SURFFeatureTracker tracker = new SURFFeatureTracker();

            // An empty source frame sets Stop, which ends the sequential loop after the current
            // pass; an empty comparison frame only yields no matches.
            if(lhsFeatures.Count == 0)
            {
                Stop = true;
                return new List<IFeatureMatch>();
            }

            if(rhsFeatures.Count == 0)
            {
                return new List<IFeatureMatch>();
            }

            return tracker.TrackFeatures(lhsFeatures, rhsFeatures);
        }

        /// <summary>
        /// Pairs keys[i] with values[i], so the converted list must match the stored list in length
        /// and order. An existing entry for the frame is kept, and a duplicate key throws from Add.
        /// </summary>
        public void CreateRelation(int frameKey, List<IFeature> keys, List<PersistableSurfFeature> values)
        {
            if (_relations.ContainsKey(frameKey))
                return;

            _relations[frameKey] = new Dictionary<IFeature, PersistableSurfFeature>();
            IDictionary<IFeature, PersistableSurfFeature> relation = _relations[frameKey];

            for (int i = 0; i != keys.Count; i++)
            {
                relation.Add(keys[i], values[i]);
            }
        }

        public void Store(List<IFeatureMatch> matches, int rhsKey)
        {
            // An empty batch returns before any transaction begins.
            lock (_dataTransactionLock)
            {
                if (matches.Count == 0)
                    return;

                ITransaction transaction = DataHandler.BeginTransaction();
                int lhsFrameKey = CurrentFrame;
                IDictionary<IFeature, PersistableSurfFeature> lhs_runner_relationship, rhs_runner_relationship;
                // _relations is written by CreateRelation under _persitTofeatLock.
                lock (_persitTofeatLock)
                {
                    // Sources are looked up under CurrentFrame and targets under rhsKey; a missing
                    // relation for either one throws KeyNotFoundException.
                    lhs_runner_relationship = _relations[lhsFrameKey];
                    rhs_runner_relationship = _relations[rhsKey];
                }

                DataHandler.PrepareForType<PersistableFeatureMatch>();

                foreach (IFeatureMatch match in matches)
                {
                    try
                    {
                        PersistableSurfFeature lhs = lhs_runner_relationship[match.Source];
                        PersistableSurfFeature rhs = rhs_runner_relationship[match.Match];

                        DataHandler.Insert(new PersistableFeatureMatch()
                        {
                            FirstCamId = lhs.CamId,
                            FirstFrameId = lhs.FrameId,
                            FirstKey = lhs.Id,
                            SecondCamId = rhs.CamId,
                            SecondFrameId = rhs.FrameId,
                            SecondKey = rhs.Id,
                            Distance = match.Distance
                        });
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                transaction.Commit();
            }
        }
    }
}
