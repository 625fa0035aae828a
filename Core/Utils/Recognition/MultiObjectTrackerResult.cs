/*
 * Seeds and reads the per-object tracking histories that ObjectTracker.TrackObjectsOnline extends
 * frame by frame. Each clicked point becomes one object holding a single zero-error frame result,
 * and GetLastLocations reads back each object's newest position.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Utils.Types;

namespace Core.Utils.Recognition
{
    public class MultiObjectTrackerResult
    {
        public List<ObjectTrackerResult> ObjectResults { get; set; }

        public MultiObjectTrackerResult()
        {
            ObjectResults = new List<ObjectTrackerResult>();
        }

        /// <summary>
        /// Reads the argument, not this instance; each newest location is truncated toward zero, so
        /// (12.7, 4.2) becomes (12, 4), and an object with no frame results makes Last() throw.
        /// </summary>
        public List<Point> GetLastLocations(MultiObjectTrackerResult trackerResults)
        {
            List<Point> result = new List<Point>();
            for (int i = 0; i < trackerResults.ObjectResults.Count; i++)
            {
                ObjectFrameResult last = trackerResults.ObjectResults[i].FrameResults.Last();
                result.Add(new Point((int)last.Location.X, (int)last.Location.Y));
            }
            return result;
        }

        public void CreateInitialTrackerResultFromClickedObjects(List<ClickInfo> locationsClicked, int Width, int Height)
        {
            // Clearing first makes the clicks replace earlier objects; object order follows click
            // order, which is the point order the tracker uses.
            ObjectResults.Clear();
            foreach (ClickInfo ci in locationsClicked)
            {
                CreateInitialTrackerResult(ci, Width, Height);
            }
        }

        public void CreateInitialTrackerResultFromClickedObject(ClickInfo ci, int Width, int Height)
        {
            ObjectResults.Clear();
            CreateInitialTrackerResult(ci, Width, Height);
        }

        private void CreateInitialTrackerResult(ClickInfo ci, int Width, int Height)
        {
            ObjectTrackerResult otr = new ObjectTrackerResult();
            ObjectFrameResult ofr = new ObjectFrameResult();
            ofr.ImageWidth = Width;
            ofr.ImageHeight = Height;
            ofr.Location = new PointF((float)ci.X, (float)ci.Y);
            ofr.TrackError = 0;
            otr.FrameResults.Add(ofr);
            ObjectResults.Add(otr);
        }
    }
}
