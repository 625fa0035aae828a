/*
 * One tracked object's history: one ObjectFrameResult per frame, appended in frame order.
 */
using System.Collections.Generic;

namespace Core.Utils.Recognition
{
    public class ObjectTrackerResult
    {
        public List<ObjectFrameResult> FrameResults { get; set; }

        public ObjectTrackerResult()
        {
            FrameResults = new List<ObjectFrameResult>();
        }
    }
}
