using log4net;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;


namespace Core.Utils.Gis
{
    public class DouglasPeucker
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DouglasPeucker));

        /// <summary>
        /// Reduce a given list of point to a linestring. Only Points with the geometry type Point will be used. This algorithm is only useful 
        /// to short distance. Here a bad result is possible because the using of the PerpendicularDistance algorithm.
        /// </summary>
        /// <param name="pointlist">List of point (all point must have the geometry type point)</param>
        /// <param name="tolerance">Value in meter. With this value the distance of line to point could calculated.</param>
        /// <returns>A new list of LineStrings</returns>
        public static List<Feature> ReduceFromPointToLine(List<Feature> pointlist, double tolerance)
        {
            if(log.IsInfoEnabled)
            {
                // Logs a count of zero for a null list, so the null check below still runs after
                // logging.
                log.InfoFormat("ReduceFromPointToLine pointcount:{0} tolorance: {1}", pointlist == null ? 0 : pointlist.Count, tolerance);
            }
            List<Feature> retList = new List<Feature>();

            // At least three points are needed to have anything to simplify; fewer yield an empty
            // list, not a single segment.
            if (pointlist == null || pointlist.Count < 3)
            {
                return retList; // there can not be a line.
            }

            int firstPoint = 0;
            int lastPoint = pointlist.Count - 1;
            List<int> pointIndexsToKeep = new List<int>();

            pointIndexsToKeep.Add(firstPoint);
            pointIndexsToKeep.Add(lastPoint);

            // Walks the end index back past trailing features at the same coordinate as the first one, so a closed
            // track does not give a zero-length baseline. The original last index is still kept
            // above.
            while (lastPoint > firstPoint && pointlist[firstPoint].Geometry.Coordinate.Equals2D(pointlist[lastPoint].Geometry.Coordinate))
            {
                --lastPoint;
            }

            DouglasPeuckerReduction(pointlist, firstPoint, lastPoint, tolerance, ref pointIndexsToKeep);

            // Indexes are collected in recursion order, so they are sorted before being paired
            // into consecutive segments.
            pointIndexsToKeep.Sort();

            for (int i = 0; i < pointIndexsToKeep.Count - 1; i++)
            {
                int iStartIndex = pointIndexsToKeep[i];
                int iEndIndex = pointIndexsToKeep[i + 1];

                var point1 = (global::NetTopologySuite.Geometries.Point)pointlist[iStartIndex].Geometry;
                var point2 = (global::NetTopologySuite.Geometries.Point)pointlist[iEndIndex].Geometry;
                Coordinate[] outCoords = { point1.Coordinate, point2.Coordinate };
                // Each segment takes the attributes of the feature halfway between its ends, e.g.
                // indexes 4 and 9 use feature 6.
                var attributeStore = pointlist[(iStartIndex+iEndIndex) / 2];
                Feature feature = new Feature(new global::NetTopologySuite.Geometries.LineString(outCoords),attributeStore.Attributes);
                retList.Add(feature);
            }

            return retList;
        }


        /// <summary>
        /// Recursively keeps the point farthest from the line firstPoint to lastPoint while that
        /// distance exceeds the tolerance, then splits there.
        /// </summary>
        private static void DouglasPeuckerReduction(List<Feature> pointlist, int firstPoint, int lastPoint, double tolerance, ref List<int> pointIndexsToKeep)
        {
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("DouglasPeuckerReduction pointcount: {0} tolorance:{1} firstpoint: {2} lastpoint:{3} pointstokeep count:{4}", pointlist.Count,tolerance, firstPoint, lastPoint, pointIndexsToKeep.Count);
            }
            double maxDistance = 0;
            int indexFarthest = 0;
            // The range includes firstPoint but not lastPoint; firstPoint lies on the baseline and
            // gives distance zero.
            for (int index = firstPoint; index < lastPoint; index++)
            {
                double distance = PerpendicularDistance(
                    (global::NetTopologySuite.Geometries.Point)pointlist[index].Geometry,
                    (global::NetTopologySuite.Geometries.Point)pointlist[firstPoint].Geometry,
                    (global::NetTopologySuite.Geometries.Point)pointlist[lastPoint].Geometry
                    );
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // A farthest index of 0 is treated as nothing to split, which also stops the
            // recursion.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest Point to out List.
                pointIndexsToKeep.Add(indexFarthest);

                DouglasPeuckerReduction(pointlist, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReduction(pointlist, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }


        /// <summary>
        /// Experimental ! Calculate the perpendiculardistance of a given Point to a line.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="linepoint1"></param>
        /// <param name="linepoint2"></param>
        /// <returns>Distance of point to line in meter. If distance is 0 the point is on the line</returns>
        private static double PerpendicularDistance(global::NetTopologySuite.Geometries.Point point, global::NetTopologySuite.Geometries.Point linepoint1, global::NetTopologySuite.Geometries.Point linepoint2)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("PerpendicularDistance");
            }

            var listpoints = new List<Calculations.GisPoint>();
            listpoints.Add(Calculations.GetPoint(point));
            listpoints.Add(Calculations.GetPoint(linepoint1));
            listpoints.Add(Calculations.GetPoint(linepoint2));
            double a = Calculations.GetArea(listpoints);
            double length = Calculations.GetDistance(Calculations.GetPoint(linepoint1), Calculations.GetPoint(linepoint2));


            // The area of the triangle equals half base times height, so height is twice the area
            // divided by the base length.
            double distance = ((a / 0.5) / length);

            return distance;

        }
    }
}
