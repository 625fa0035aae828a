/*
 * Extracts features from chosen camera images on chosen frames and produces a list of (camera id,
 * feature list) pairs. Callers pick the cameras and frames through ExtractCamIds and
 * ExtractFrames, which take _operationLock just as Work does, so a configuration change cannot
 * land in the middle of a run. Work reads the latest queued packet and checks the current frame
 * index from GetGPS against the frame set. It then drops unwanted cameras and hands the rest to
 * Extract, which splits the list into batches of at most three and runs each batch through
 * TelvirenParallel.EachParallel. Result returns null when the last Work call produced nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using Core.Utils.ParallelProcessing;
using Telviren.Vision.FeatureExtraction;
using Telviren.MachineLearning.BasicTypes;

namespace WorkFlow.Operators.MachineLearning
{
    public class FeatureExtraction : BaseOperator
    {
        /// <summary>
        /// ALL is the enum's default value, so a new instance extracts every camera on every frame
        /// until it is configured otherwise.
        /// </summary>
        public enum EXTRACTION
        {
            ALL,
            SPECIFIC,
            NONE
        };
        /// <summary>
        /// Largest list that Extract hands to the parallel helper in one piece; longer lists are
        /// split.
        /// </summary>
        private const int MAX_EXTRACTIONS = 3;
        private EXTRACTION _extractCams;
        private EXTRACTION _extractFrames;
        private HashSet<int> _frames;
        private List<int> _cams;
        /// <summary>
        /// Set to null at the start of each Work call and filled only when the frame passes the
        /// check, so Result can tell a skipped round from an empty one.
        /// </summary>
        private List<Pair<int, List<IFeature>>> _featuresList;

        /// <summary>
        /// Supplies the current frame index; when it is unset or returns null, a SPECIFIC frame
        /// filter lets every frame through.
        /// </summary>
        public Func<SerializebleGPSInfo> GetGPS { get; set; }

        public int HessianTreshHold { get; set; }

        /// <summary>
        /// Lock
        /// </summary>
        private Object _lock = new Object();
        /// <summary>
        /// Guards the camera and frame settings against a concurrent Work call; _lock above only
        /// serializes appends to _featuresList from parallel workers.
        /// </summary>
        private Object _operationLock = new Object();

        public FeatureExtraction()
        {
            HessianTreshHold = 500;
        }

        public void ExtractCamIds(EXTRACTION ext)
        {
            _extractCams = ext;
        }

        public EXTRACTION ExtractCamsIds()
        {
            return _extractCams;
        }

        public void ExtractFrameIds(EXTRACTION ext)
        {
            _extractFrames = ext;
        }

        public EXTRACTION ExtractFrameIds()
        {
            return _extractFrames;
        }

        public void ExtractCamIds(List<int> cams)
        {
            lock (_operationLock)
            {
                // A null or empty list turns camera extraction off and leaves any earlier _cams in
                // place.
                if (cams == null || cams.Count == 0)
                {
                    _extractCams = EXTRACTION.NONE;
                    return;
                }
                _extractCams = EXTRACTION.SPECIFIC;
                _cams = cams;
            }
        }

        public void ExtractFrames(List<Pair<int, int>> framesToBeExtracted)
        {
            lock (_operationLock)
            {
                if (framesToBeExtracted == null || framesToBeExtracted.Count == 0)
                {
                    _extractFrames = EXTRACTION.NONE;
                    return;
                }
                _frames = new HashSet<int>();
                foreach (var frame in framesToBeExtracted)
                {
                    // The range end is inclusive: (10, 12) adds frames 10, 11 and 12.
                    for (var i = frame.first; i <= frame.second; i++)
                    {
                        _frames.Add(i);
                    }
                }
                // A pair whose first value exceeds its second adds no frames; if every pair is
                // like that, frame extraction is turned off.
                _extractFrames = _frames.Count == 0 ? EXTRACTION.NONE : EXTRACTION.SPECIFIC;
            }
        }

        public override void Init(IPacket p)
        {
            if (p == null) return;
            if (p.Data() == null)
            {
                p.Release();
                return;
            }

            switch (p.DataType())
            {
                case "List<Pair<int, LordeTec>>":
                    PacketList.Add(p);
                    Ready();
                    break;

                default:
                    p.Release();
                    break;
            }
        }

        public override void Work()
        {
            _featuresList = null;

            // Checked before the packet is read, so a disabled configuration returns at once and
            // Result then yields null.
            if (_extractCams == EXTRACTION.NONE || _extractFrames == EXTRACTION.NONE)
                return;

            List<Pair<int, LordeTec>> list = null;
            try
            {
                // Last throws on an empty PacketList; that case is written to the console and Work
                // ends with no result.
                list = PacketList.Last().Data() as List<Pair<int, LordeTec>>;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return;
            }

            lock (_operationLock)
            {
                if (ShouldFrameBeProcessed())
                {
                    _featuresList = new List<Pair<int, List<IFeature>>>();
                    if (_extractCams == EXTRACTION.ALL)
                    {
                        Extract(list);
                    }
                    else
                    {
                        // Pairs whose camera id is not in _cams are dropped, and the others keep
                        // their order.
                        Extract(list.Where(x => _cams.Contains(x.first)).ToList());
                    }
                }
            }

        }

        public void Extract(List<Pair<int, LordeTec>> list)
        {
            List<Pair<int, LordeTec>> forEvens;
            List<Pair<int, LordeTec>> forOdds;

            // Example with 7 pairs: indices 0, 2, 4 and 6 form a 4-item list that splits again
            // into [0, 4] and [2, 6], while 1, 3 and 5 form a 3-item batch that is processed as
            // is.
            if (list.Count > MAX_EXTRACTIONS)
            {
                forEvens = list.Select((x, i) => new { x, i }).Where((t) => t.i % 2 == 0).Select(t => t.x).ToList();
                forOdds = list.Select((x, i) => new { x, i }).Where((t) => t.i % 2 != 0).Select(t => t.x).ToList();
                Extract(forEvens);
                Extract(forOdds);
            }
            else
                TelvirenParallel.EachParallel(list, Extract);
        }

        public void Extract(Pair<int, LordeTec> pair)
        {
            // A new helper is built for each pair with the current HessianTreshHold, so parallel
            // workers never share a helper.
            SURFHelper helper = new SURFHelper(HessianTreshHold);
            List<IFeature> features = helper.Extract(pair.second);
            Pair<int, List<IFeature>> p = new Pair<int, List<IFeature>>(pair.first, features);
            // Several workers may append at once, so the shared list is locked; the order of the
            // result need not match the input.
            lock (_lock)
            {
                _featuresList.Add(p);
            }
        }

        private bool ShouldFrameBeProcessed()
        {
            switch (_extractFrames)
            {
                case EXTRACTION.NONE:
                    return false;
                case EXTRACTION.SPECIFIC:
                    {
                        // With no GPS source, no frame set or no reading, control leaves the
                        // switch and the frame is processed.
                        if (GetGPS != null && _frames != null)
                        {
                            var gps = GetGPS();
                            if (gps != null)
                            {
                                return _frames.Contains(gps.index);
                            }
                        }
                        break;
                    }
            }
            // ALL also ends here, so every frame is processed.
            return true;
        }

        public override IPacket Result()
        {
            // Null means this round had no output: extraction was off, the frame was filtered out,
            // or no packet could be read.
            if (_featuresList == null)
                return null;
            return new Packet(_featuresList, Packet.DISPOSE_TYPE.SKIP, "List<Pair<int, List<IFeature>>>");
        }
    }
}
