/*
 * Rebuilds a frame track whose position changes only in steps. Repeated frames and frames with a
 * NaN position are replaced by positions and altitudes interpolated linearly between the frames
 * where the position changes. Interpolate emits cloned frames with heading 0 and passes them to
 * RecalculateTravelCourse. That method sets headings from the track, can drop frames that hardly
 * move, and can flip the headings of stretches that point backwards.
 */
using Core.Utils.Types;
using System.Collections.Generic;
using System.Linq;

namespace Core.Utils.Gis
{
    using Frame = Core.Utils.Types.Frame;
    public class NaiveFrameInterpolator : IFrameInterpolator
    {
        /// <summary>
        /// When set, frames within 0.05 m of the last kept frame are dropped once headings are
        /// computed.
        /// </summary>
        public bool RemoveNotMoving { get; set; }
        /// <summary>
        /// When set, each heading jump of more than 150 degrees switches direction group, and the
        /// smaller group is turned by 180 degrees.
        /// </summary>
        public bool DetectBackwardsMoving { get; set; }

        public List<Frame> Interpolate(List<Frame> frames)
        {
            FrameEqualityComparer comparer = new FrameEqualityComparer();
            List<Frame> cleanFrames = new List<Frame>();
            foreach (Frame frame in frames)
            {
                // The first frame is kept unconditionally. Each later frame is kept if its
                // position is not NaN and FrameEqualityComparer finds it different from the last
                // kept frame.
                if (cleanFrames.Count == 0 
                    || ( !double.IsNaN(frame.Longitude) && !double.IsNaN(frame.Latitude) && !comparer.Equals(frame, cleanFrames[cleanFrames.Count - 1])))
                {
                    cleanFrames.Add(frame);
                }
            }
            List<Frame> outFrames = new List<Frame>();

            for (int i = 0; i < cleanFrames.Count - 1; i++)
            {
                // Kept frames are located in the input with IndexOf, so each step is divided by
                // the number of input frames between two kept frames.
                int frameIndex1 = frames.IndexOf(cleanFrames[i]);
                int frameIndex2 = frames.IndexOf(cleanFrames[i + 1]);
                // Example: kept frames at indices 2 and 5 with latitudes 10 and 13 give steplat 1,
                // so frames 2, 3 and 4 get 10, 11 and 12, and frame 5 starts the next span.
                double steplat = (frames[frameIndex2].Latitude - frames[frameIndex1].Latitude) / (frameIndex2 - frameIndex1);
                double steplon = (frames[frameIndex2].Longitude - frames[frameIndex1].Longitude) / (frameIndex2 - frameIndex1);
                double stepHeading = (frames[frameIndex2].Heading - frames[frameIndex1].Heading) / (frameIndex2 - frameIndex1);
                double stepAlt = (frames[frameIndex2].Altitude - frames[frameIndex1].Altitude) / (frameIndex2 - frameIndex1);
                for (int j = frameIndex1; j < frameIndex2; j++)
                {
                    // Each output frame is a clone of the input frame at that index; its other
                    // values are kept and its position and altitude are replaced.
                    Frame frame = frames[j].Clone() as Frame;
                    frame.Latitude = cleanFrames[i].Latitude + (j - frameIndex1) * steplat;
                    frame.Longitude = cleanFrames[i].Longitude + (j - frameIndex1) * steplon;

                    /* bei mehr als 360 Grad/Messung verpennt der Algorithmus nachräglich die 
                     jeweils nächsten Ziele und macht gerade aus ... */
                    frame.Heading = 0;
                    frame.Altitude = cleanFrames[i].Altitude + (j - frameIndex1) * stepAlt;

                    outFrames.Add(frame);
                }
            }
            // The last kept frame closes the output, and input frames after it are not emitted.
            if (cleanFrames.Count > 0)
            {
                Frame frame = cleanFrames[cleanFrames.Count - 1];
                outFrames.Add(frame.Clone() as Frame);
            }
            // The returned list replaces outFrames, so frames dropped by Clean are left out.
            outFrames = RecalculateTravelCourse(outFrames);

            return outFrames;
        }

        /// <summary>
        /// Changes the headings of the given frames in place. Returns the same list, or the new
        /// list from Clean.
        /// </summary>
        private List<Frame> RecalculateTravelCourse(List<Frame> frames)
        {
            if (frames.Count > 1)
            {
                Calculations.GisPoint point1 = new Calculations.GisPoint()
                {
                    Lat = frames[0].Latitude,
                    Lon = frames[0].Longitude
                };
                Calculations.GisPoint point2 = new Calculations.GisPoint()
                {
                    Lat = frames[1].Latitude,
                    Lon = frames[1].Longitude
                };

                frames[0].Heading = Calculations.GetAzimuth(point1, point2);
                // Each inner frame takes the azimuth from the frame before it to the frame after
                // it, so both neighbours count.
                for (int i = 1; i < frames.Count - 1; i++)
                {
                    point1 = new Calculations.GisPoint()
                    {
                        Lat = frames[i - 1].Latitude,
                        Lon = frames[i - 1].Longitude
                    };

                    point2 = new Calculations.GisPoint()
                    {
                        Lat = frames[i + 1].Latitude,
                        Lon = frames[i + 1].Longitude
                    };

                    frames[i].Heading = Calculations.GetAzimuth(point1, point2);
                }
                //das erste und letzte Element bekommen die Nachbarwerte ...
                frames[0].Heading = frames[1].Heading;
                point1 = new Calculations.GisPoint()
                {
                    Lat = frames[frames.Count - 2].Latitude,
                    Lon = frames[frames.Count - 2].Longitude
                };
                point2 = new Calculations.GisPoint()
                {
                    Lat = frames[frames.Count - 1].Latitude,
                    Lon = frames[frames.Count - 1].Longitude
                };
                // The last frame takes the azimuth from its predecessor to itself.
                frames[frames.Count - 1].Heading = Calculations.GetAzimuth(point1, point2);
                if (RemoveNotMoving)
                {
                    frames = Clean(frames, 0.05);
                }
                if (DetectBackwardsMoving)
                {
                    // heading records which direction group the current frame is in; frames[0] is
                    // added to proms here and again in the loop.
                    bool heading = true;
                    double diff;
                    List<Frame> proms = new List<Frame>();
                    List<Frame> promd = new List<Frame>();
                    double headingBefore = frames[0].Heading;
                    Frame frameBefore = frames[0];
                    proms.Add(frameBefore);
                    foreach (var frame in frames)
                    {
                        // Example: for headings 10, 12, 195, 193, 14, the jump from 12 to 195
                        // (folded size 177) switches group and the jump from 193 to 14 (179)
                        // switches back, so only the frames with 195 and 193 go to promd.
                        diff = headingBefore - frame.Heading;
                        // C# % keeps the sign, so diff is made non-negative and values above 180
                        // are moved below zero; its magnitude is then the smaller angle between
                        // the headings.
                        diff = diff % 360.0;
                        if (diff < 0) diff = -diff;
                        if (diff > 180) diff = diff - 360;
                        // > or < because of negativ or positiv direction
                        if ((150 < diff || 150 < (-diff)))
                        {
                            heading = !heading; //inverse ...
                        }
                        headingBefore = frame.Heading;
                        if (heading)
                        {
                            proms.Add(frame);
                            frameBefore = frame;
                        }
                        else
                        {
                            promd.Add(frame);
                            frameBefore = frame;
                        }
                    }

                    // The larger group is taken as forward. In the example proms holds 4 entries
                    // and promd holds 2, so 195 and 193 become 15 and 13. On a tie, the proms
                    // frames are turned instead.
                    if (proms.Count > promd.Count)
                    {
                        foreach (var frame in frames)
                        {
                            if (promd.IndexOf(frame) != -1)
                            {
                                frame.Heading = (frame.Heading + 180) % 360;
                            }
                        }

                    }
                    else
                    {
                        foreach (var frame in frames)
                        {
                            if (proms.IndexOf(frame) != -1)
                            {
                                frame.Heading = (frame.Heading + 180) % 360;
                            }
                        }
                    }
                }
            }
            return frames;
        }

        /// <summary>
        /// Each frame is compared with the last kept frame, not with its direct predecessor, so
        /// slow drift is kept once it adds up past the limit.
        /// </summary>
        private List<Frame> Clean(List<Frame> frames, double minimalDistanceInMeter)
        //delete all frames below a given distance
        {
            if (frames.Count == 0)
            {
                return frames;
            }
            List<Frame> aReturn = new List<Frame>();
            double prom = frames[0].Heading;
            Frame frameBefore = frames[0];
            aReturn.Add(frameBefore);

            // frames[0] is met again here at distance 0, so with a positive limit it is not added
            // twice.
            foreach (var frame in frames)
            {
                Calculations.GisPoint point1 = new Calculations.GisPoint()
                {
                    Lat = aReturn.Last().Latitude,
                    Lon = aReturn.Last().Longitude
                };
                Calculations.GisPoint point2 = new Calculations.GisPoint()
                {
                    Lat = frame.Latitude,
                    Lon = frame.Longitude
                };

                double distanceInMeter = Calculations.GetDistance(point1, point2);

                if (distanceInMeter > minimalDistanceInMeter)
                {
                    aReturn.Add(frame);
                    frameBefore = frame;
                }
            }
            return aReturn;
        }
    }
}
