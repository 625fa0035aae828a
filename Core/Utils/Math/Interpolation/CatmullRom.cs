/*
 * Evaluates a uniform Catmull-Rom segment, which runs from the second to the third of four control
 * points. Both Interpolation overloads copy the points into the shared _x and _y arrays, then
 * weight them with cubic basis values placed in _c, at evenly spaced or caller-given t.
 */
using System.Collections.Generic;
using Core.Utils.Types;

namespace Core.Utils.Math.Interpolation
{
    public class CatmullRom
    {
        private double[] _x;
        private double[] _y;
        /// <summary>
        /// Weights for the current t, rewritten for each point.
        /// </summary>
        private double[] _c;

        public CatmullRom()
        {
            _x = new double[4];
            _y = new double[4];
            _c = new double[4];
        }

        public List<Pair<double, double>> Interpolation(List<Pair<double, double>> points, int numIter)
        {
            var ret = new List<Pair<double, double>>();
            // Any count other than four yields an empty list.
            if(points.Count != 4)
            {
                return ret;
            }
            for (var i = 0; i != 4; ++i)
            {
                _x[i] = points[i].first;
                _y[i] = points[i].second;
            }

            // t takes i/numIter for i below numIter, so numIter 4 gives 0, 0.25, 0.5, 0.75 and the
            // end point at t=1 is never produced.
            for (var t = 0; t != numIter; ++t)
            {
                ret.Add(Equation((double)t / numIter));
            }

            return ret;
        }

        public List<Pair<double, double>> Interpolation(List<Pair<double, double>> points, List<double> tvalues)
        {
            var ret = new List<Pair<double, double>>();
            if (points.Count != 4)
            {
                return ret;
            }
            for (var i = 0; i != 4; ++i)
            {
                _x[i] = points[i].first;
                _y[i] = points[i].second;
            }

            // Same weighting as Equation, computed inline for each given t.
            foreach (var t in tvalues)
            {
                var t1 = t * t;
                _c[0] = ((2 - t) * t - 1) * t;
                _c[1] = t1 * (3 * t - 5) + 2;
                _c[2] = t * ((4 - 3 * t) * t + 1);
                _c[3] = (t - 1) * t1;
                double X = 0, Y = 0;
                for (var k = 0; k != 4; ++k)
                {
                    X += _c[k] * _x[k];
                    Y += _c[k] * _y[k];
                }
                X *= 0.5;
                Y *= 0.5;
                ret.Add(new Pair<double, double>(X, Y));
            }

            return ret;
        }

        private Pair<double, double> Equation(double t1)
        {
            var t2 = t1 * t1;
            // Twice the basis weights: t1=0 gives 0,2,0,0 and t1=1 gives 0,0,2,0, so halving below
            // lands on the second and third points.
            _c[0] = ((2 - t1) * t1 - 1) * t1;
            _c[1] = t2 * (3 * t1 - 5) + 2;
            _c[2] = t1 * ((4 - 3 * t1) * t1 + 1);
            _c[3] = (t1 - 1) * t2;
            double X=0, Y=0;
            for (var i = 0; i != 4; ++i)
            {
                X += _c[i] * _x[i];
                Y += _c[i] * _y[i];
            }
            X *= 0.5;
            Y *= 0.5;
            return new Pair<double, double>(X, Y);
        }
    }
}
