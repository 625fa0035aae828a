/*
 * Identity display for values already in metres. Transform and ToMetric return their input, and
 * formatting only adds the m suffix.
 */
using Core.Utils.Interfaces;
using System.Globalization;

namespace Core.Utils.Units
{
    class MetricDisplay : IUnitDisplay {

        public string SISymbol
        {
            get
            {
                return "m";
            }
        }


        public string Value(double metric)
        {
            // The invariant culture keeps a dot as the decimal separator on every machine, so 1.5
            // prints "1.5".
            return metric.ToString(CultureInfo.InvariantCulture);
        }

        public string ValueWithSymbol(double metric)
        {
            return Value(metric) + "m";
        }

        public string ValueWithSymbol(double metric, string infix)
        {
            return Value(metric) + infix + "m";
        }

        public double Transform(double metric)
        {
            return metric;
        }

        public double ToMetric(double value)
        {
            return value;
        }
    }
}
