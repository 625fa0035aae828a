/*
 * Tracks a grid of clicks, with a fixed number of clicks for each of a fixed number of points.
 * Each slot is an NClick holding an optional thumbnail, 3D line, yaw/pitch and feature.
 * PointNClicks fills every slot at construction and keeps a wrapped current point and click. It
 * reports Complete once every slot has a Line. Callers move through the grid with SetCurrent and
 * read or edit slots through Current or the indexer.
 */
using System.Drawing;
using Core.Utils.Math.Geometry;
using NetTopologySuite.Features;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class NClick
    {
        #region interface
        /// <summary>
        /// A bare slot has no thumbnail or line, so it keeps Complete false until its Line is set.
        /// </summary>
        public NClick(int point, int click)
        {
            Thumbnail = null;
            Line = null;
            Point = point;
            Click = click;
        }

        public NClick(int point, int click, Bitmap thumbnail, Line3d line)
        {
            Thumbnail = thumbnail;
            Line = line;
            Point = point;
            Click = click;
        }

        /// <summary>
        /// Only this overload sets Feature; the others leave it null.
        /// </summary>
        public NClick(int point, int click, Bitmap thumbnail, Line3d line, Feature feature)
        {
            Thumbnail = thumbnail;
            Line = line;
            Feature = feature;
            Point = point;
            Click = click;
        }

        public Bitmap Thumbnail { get; set; }
        public PointF YawPitch { get; set; }
        public Line3d Line { get; set; }
        public Feature Feature { get; set; }
        #endregion
        #region accessors
        /// <summary>
        /// Grid indexes of this slot, fixed after construction.
        /// </summary>
        public int Point { get; private set; }
        public int Click { get; private set; }
        #endregion
    }
	
    public class PointNClicks
    {
        NClick[,] _collection;

        #region interface
        /// <summary>
        /// Both counts must be positive. A negative count makes the array allocation throw, and a
        /// zero count makes SetCurrent divide by zero.
        /// </summary>
        public PointNClicks(int numberofpoints, int numberofclicks)
        {
            NumberOfPoints = numberofpoints;
            NumberOfClicks = numberofclicks;
            _collection = new NClick[NumberOfPoints, NumberOfClicks];
            _collection.Initialize();

            for (int p = 0; p < NumberOfPoints; p++)
            {
                for (int c = 0; c < NumberOfClicks; c++)
                {
                    _collection[p, c] = new NClick(p, c);
                }
            }
        }

        public void SetCurrent(int currentpoint, int currentclick)
        {
            // Wraps any integer, negatives included. With 4 points, -1 becomes (-1 % 4 + 4) % 4 =
            // 3, and 9 becomes 1.
            CurrentPoint = (currentpoint % NumberOfPoints + NumberOfPoints) % NumberOfPoints;
            CurrentClick = (currentclick % NumberOfClicks + NumberOfClicks) % NumberOfClicks;
        }
        #endregion
        #region accessors
        public int NumberOfPoints
        {
            get;
            private set;
        }
        public int NumberOfClicks
        {
            get;
            private set;
        }
        public int CurrentPoint
        {
            get;
            private set;
        }
        public int CurrentClick
        {
            get;
            private set;
        }
        /// <summary>
        /// Scans every slot, returning false at the first one that is null or lacks a Line. A grid
        /// with no slots counts as complete.
        /// </summary>
        public bool Complete
        {
            get
            {
                foreach (var c in _collection)
                {
                    if (c == null || c.Line == null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        public NClick Current
        {
            get
            {
                return _collection[CurrentPoint, CurrentClick];
            }
        }
        /// <summary>
        /// Unlike SetCurrent, the indexer does not wrap, so an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        public NClick this[int point, int click]
        {
            get
            {
                return _collection[point, click];
            }
        }
        #endregion
    }
}
