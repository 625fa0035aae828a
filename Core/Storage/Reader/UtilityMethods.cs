/*
 * Post-processes the location rows of a FramesDataSet in place. One method derives each row's
 * heading from the move since the previous row. The other spreads runs of repeated positions
 * evenly along the line to the next distinct position.
 */
using System.Collections.Generic;
using Core.Models;
using Core.Utils.Gis;

namespace Core.Storage.Reader {

    internal class UtilityMethods {
        internal static void AddHeadingToFramesDataSet(FramesDataSet framesDataSet)
        {
            // A row gets a heading only when it and the previous row both have nonzero latitude
            // and longitude, so a zero coordinate counts as missing. The azimuth runs from the
            // previous point to this one and is stored in both Azimuth and Heading.
            for (int i = 1; i < framesDataSet.Location.Count; i++)
            {
                if (framesDataSet.Location[i].Lattitude != 0 && framesDataSet.Location[i].Longtitude != 0 && framesDataSet.Location[i - 1].Lattitude != 0 && framesDataSet.Location[i - 1].Longtitude != 0)
                {
                    var Azimuth = Calculations.GetAzimuth(
                        framesDataSet.Location[i - 1].Lattitude,
                        framesDataSet.Location[i - 1].Longtitude,
                        framesDataSet.Location[i].Lattitude,
                        framesDataSet.Location[i].Longtitude);

                    framesDataSet.Location[i].Azimuth = framesDataSet.Location[i].Heading = Azimuth;
                }

                // The first and last rows have no pair of their own, so they copy their
                // neighbour's heading; with fewer than two rows the loop never runs.
                if (framesDataSet.Location.Count >= 2)
                {
                    framesDataSet.Location[0].Azimuth = framesDataSet.Location[0].Heading = framesDataSet.Location[1].Heading;
                    framesDataSet.Location[framesDataSet.Location.Count - 1].Azimuth = framesDataSet.Location[framesDataSet.Location.Count - 1].Heading = framesDataSet.Location[framesDataSet.Location.Count - 2].Heading;
                }
            }
        }
        internal static void LinearInterpolatePositions(FramesDataSet framesDataSet)
        {
            // A start point is index 0 and each index whose position differs exactly from the row
            // before it.
            List<int> startPoints = new List<int>();
            for (int i = 0; i < framesDataSet.Location.Count; ++i)
                if (i - 1 < 0 || !SamePosition(framesDataSet.Location[i], framesDataSet.Location[i - 1]))
                    startPoints.Add(i);

            for (int j = 0; j < startPoints.Count - 1; ++j)
            {
                var startLong = framesDataSet.Location[startPoints[j]].Longtitude;
                var startLat = framesDataSet.Location[startPoints[j]].Lattitude;
                var endLong = framesDataSet.Location[startPoints[j + 1]].Longtitude;
                var endLat = framesDataSet.Location[startPoints[j + 1]].Lattitude;
                var pointsCount = startPoints[j + 1] - startPoints[j] - 1;
                // Rows between two start points repeat the earlier position and are moved onto the
                // straight line to the next one. For start points 2 and 5, pointsCount is 2, and
                // rows 3 and 4 get fractions 1/3 and 2/3. Rows after the last start point are left
                // unchanged.
                for (int i = startPoints[j] + 1; i < startPoints[j + 1]; ++i)
                {
                    var currentLongPosition = (double)(i - startPoints[j]) / ((double)pointsCount + 1);
                    var currentLong = startLong + (endLong - startLong) * currentLongPosition;
                    var currentLat = startLat + (endLat - startLat) * currentLongPosition;
                    framesDataSet.Location[i].Lattitude = currentLat;
                    framesDataSet.Location[i].Longtitude = currentLong;
                }
            }
        }
        private static bool SamePosition(FramesDataSet.LocationRow first, FramesDataSet.LocationRow second)
        {
            return first.Lattitude == second.Lattitude
                && first.Longtitude == second.Longtitude;
        }

    }
}
