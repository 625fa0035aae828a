/*
 * Turns per-camera, per-frame feature counts from a persistence provider into one ZedGraph point
 * list per camera id, for plotting. Refresh has the querier reload frame count, camera ids and
 * feature counts, then rebuilds the dictionary, so FeaturesPerFramePerCamData holds data only
 * after a Refresh. Each list gets one point per frame, X being the 1-based frame number, with
 * zeros for frames without a record so the plotted line has no gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.ORM.BasicQueries;
using ZedGraph;

namespace Telviren.Vision.FeatureMatching
{
    public class PersistenceProviderZedGraphHelper
    {

        BasicTypeQuerier _basicQuerier;
        /// <summary>
        /// Maps camera id to its point list; replaced by a new dictionary on each rebuild, so a
        /// reference handed out earlier keeps the old data.
        /// </summary>
        Dictionary<int, PointPairList> _dppl = new Dictionary<int, PointPairList>();
        public PersistenceProviderZedGraphHelper(IPersistenceProvider ip)
        {
            _basicQuerier = new BasicTypeQuerier(ip);
        }

        public void Refresh()
        { 
            // The three querier loads must run before the rebuild, which reads frame count, camera
            // ids and feature counts back from the querier.
            _basicQuerier.QueryFrameCount();
            _basicQuerier.QueryCamIds();
            _basicQuerier.QueryFeaturesPerFramePerCam();
            QueryFeaturesPerFramePerCam();
        }

        public Dictionary<int, PointPairList> FeaturesPerFramePerCamData()
        { 
            // Empty until Refresh has run.
            return _dppl;
        }

        public void FrameCount()
        { 
            _basicQuerier.FrameCount();
        }

        public void CamIds()
        { 
            _basicQuerier.CamIds();
        }

        /// <summary>
        /// Walks the records in the order the querier returns them; a camera's list is finished off
        /// when the record's camera id changes.
        /// </summary>
        void QueryFeaturesPerFramePerCam()
        { 
            //Conduct null checks
            if (_basicQuerier.CamIds() == null || _basicQuerier.CamIds().Count == 0)
            {
                throw new Exception("No Camera ids found, either refresh or update Provider");
            }

            _dppl = new Dictionary<int, PointPairList>();
            foreach (int id in _basicQuerier.CamIds())
            {
                _dppl.Add(id, new PointPairList());
            }

            List<CamFrameFeatureCount> cfftc = _basicQuerier.FeatureCount();
            int camFrames = _basicQuerier.FrameCount();
            List<int> camIds = _basicQuerier.CamIds();
            // Starting value for the current-camera tracker; the ppl == null test also sends the
            // first record into the new-camera branch.
            int max = camIds.Count == 1 ? camIds.First() + 1 : camIds.Sum();
            PointPairList ppl = null;




            //Cases marred by missing frames need to be covered
            //To eliminate discontinuities during plotting
            foreach (CamFrameFeatureCount ffc in cfftc)
            { 
                //If the camera changes then we need to plot the remaining frames where the value is zero
                //Essentially at this point we have finished processing a camera, we just have to confirm it
                if (ffc.CamId != max || ppl == null)
                {
                    if (ppl != null)
                    {
                        // Pads the finished camera with zero points up to the frame count, e.g.
                        // last record at frame 7 of 10 adds (8,0), (9,0), (10,0).
                        while (ppl.Count != camFrames)
                        {
                            ppl.Add(ppl.Count + 1, 0);
                        }
                    }
                    //First frame in a new camera
                    ppl = _dppl[ffc.CamId];
                    max = ffc.CamId;
                }

                // Fills skipped frames: with frames 1 and 2 stored and a record for frame 5, adds
                // (3,0) and (4,0) before (5, count).
                while (ppl.Count + 1 != ffc.FrameId)
                {
                    ppl.Add(ppl.Count + 1, 0);
                }

                ppl.Add(ffc.FrameId, ffc.Count);
            }

            //Patch for last camera
            if (ppl != null)
            {
                // The last camera never sees a camera change, so it is padded here.
                while (ppl.Count != camFrames)
                {
                    ppl.Add(ppl.Count + 1, 0);
                }
            }

            foreach (KeyValuePair<int, ZedGraph.PointPairList> graphData in _dppl)
            {
                // Cameras with no feature records get a flat line of zeros.
                if (graphData.Value.Count == 0)
                {
                    while (graphData.Value.Count < camFrames)
                    {
                        graphData.Value.Add(graphData.Value.Count + 1, 0);
                    }
                }
                // A list longer than the frame count, e.g. from a frame id beyond it, fails here.
                if (graphData.Value.Count != camFrames)
                {
                    throw new Exception("Exception during signal construction");
                }
            }
        }
    }
}
