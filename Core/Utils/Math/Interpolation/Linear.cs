/*
 * Builds n evenly spaced points on the straight line from lhs toward rhs, starting at lhs and
 * stopping one step short of rhs.
 */
using System.Collections.Generic;
using Core.Utils.Types;

namespace Core.Utils.Math.Interpolation
{
    public static class Linear
    {
        public static List<Pair<double,double>> Interpolate(Pair<double,double> lhs, Pair<double,double> rhs, int n)
        {
            var dx = rhs.first - lhs.first;
            var dy = rhs.second - lhs.second;
            var ret= new List<Pair<double,double>>();
            for (var i=0;i!=n;i++)
            {
                var tmp = new Pair<double, double>(lhs.first, lhs.second);
                // With n=4 from (0,0) to (4,8) this yields (0,0), (1,2), (2,4), (3,6).
                tmp.first += dx * ((double)i / n);
                tmp.second += dy * ((double)i / n);
                ret.Add(tmp);
            }

            return ret;
        }
    }
}
