/*
 * Stores one position per feature of a frames layer and derives, per frame, the altitude and the
 * spacing to the next frame, kept between MinDistance and MaxDistance. Until LoadFromLayer has
 * run, each query falls back to the default altitude or MinDistance.
 */
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using Core.Utils.Units;
using System;
using System.Collections.Generic;

namespace Core.Visualizers.OrthoProjection.model
{
    public class FramesModel
    {
        private struct Pos
        {
            public double x;
            public double y;
            public double z;
        }

        private List<Pos> _positions = new List<Pos>();
        private readonly object _lock = new object();

        public double MinDistance { get; set; }
        public double MaxDistance { get; set; }

        public double OverlapDistance { get; set; }

        public double PreviousDistance { get; set; }


        public FramesModel()
        {
            MinDistance = 0.1;
            MaxDistance = 10;
            OverlapDistance = 1;
            PreviousDistance = 0;
        }

        internal void LoadFromLayer(ILayer layer)
        {
            lock (_lock)
            {
                _positions.Clear();
                foreach (var ft in layer.FeatureCollection.Features)
                {
                    var p = new Pos();
                    p.x = ft.Geometry.Coordinate.X;
                    p.y = ft.Geometry.Coordinate.Y;
                    p.z = ft.Geometry.Coordinate.Z;
                    _positions.Add(p);
                }
            }
        }

        /// <summary>
        /// Index 0 gets defaultAlt, as does any index at or past the count.
        /// </summary>
        internal double AltitudeOfFrame(int idx, double defaultAlt)
        {
            if (idx > 0 && idx < _positions.Count)
            {
                return _positions[idx].z;
            }
            return defaultAlt;
        }

        internal double DistanceToNextFrame(int idx)
        {
            double dist = 0;
            if (idx > 0 && idx + 1 < _positions.Count)
            {
                var pos = _positions[idx];
                var p_next = _positions[idx + 1];
                // Distance to the next frame scaled by OverlapDistance: 3 m with OverlapDistance 1
                // gives 3, and with 0.5 gives 1.5.
                dist = Calculations.GetDistance(pos.y, pos.x, p_next.y, p_next.x) * OverlapDistance;               
            }

            // With the defaults, 0.05 becomes 0.1 and 25 becomes 10. Index 0, the last index and
            // out-of-range indexes give MinDistance.
            if (dist < MinDistance)
                dist = MinDistance;

            //in case of stopped videos, big time lapses, max is used.
            if (dist > MaxDistance)
            {
                dist = MaxDistance;
            }

            // Records the last value returned.
            PreviousDistance = dist;
            return dist;
        }
    }
}
