/*
 * Converts lengths held in metres to feet for display. It formats the number with the invariant
 * culture and appends the ft symbol, and ToMetric converts values given in feet back to metres.
 */
using Core.Utils.Interfaces;
using System.Globalization;

namespace Core.Utils.Units
{
    public class ImperialDisplay : IUnitDisplay 
    {

        public string SISymbol
        {
            get
            {
                return "ft";
            }
        }

        private static readonly double TO_IMPERIAL = 3.280839895;
        /// <summary>
        /// Reciprocal of the feet-per-metre factor, so ToMetric(Transform(x)) gives back x up to
        /// floating-point rounding.
        /// </summary>
        private static readonly double TO_METRIC = 1d/TO_IMPERIAL;

        public double Transform(double metric) 
        {
            return metric * TO_IMPERIAL;
        }

        public string Value(double metric)
        {
            return this.Transform(metric).ToString(CultureInfo.InvariantCulture);
        }

        public string ValueWithSymbol(double metric)
        {
            return Value(metric)+"ft";
        }
 
        public string ValueWithSymbol(double metric, string infix)
        {
            // The infix goes between the number and the symbol: 1 with " " gives "3.280839895 ft".
            return Value(metric)+infix+"ft";
        }

        public double ToMetric(double value)
        {
            return value * TO_METRIC;
        }
    }
}
