// Stand-in for OSGeo FDO: filters, parsed from the two forms the project writes:
// "Prop op value" (op one of = <> < > <= >=) and "Geom ENVELOPEINTERSECTS GeomFromText('wkt')".
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using NetTopologySuite.IO;
using FdoException = OSGeo.FDO.Common.Exception;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace OSGeo.FDO.Filter
{
    /// <summary>
    /// A condition on the properties of a feature.
    /// </summary>
    public abstract class Filter
    {
        private static readonly Regex Comparison = new Regex(@"^\s*""?(\w+)""?\s*(<>|<=|>=|=|<|>)\s*(.+?)\s*$");
        private static readonly Regex Spatial = new Regex(@"^\s*""?(\w+)""?\s+(ENVELOPEINTERSECTS|INTERSECTS)\s+GeomFromText\s*\(\s*'([^']*)'\s*\)\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Parses filter text; throws <see cref="FdoException"/> for a form it doesn't know.
        /// </summary>
        public static Filter Parse(string text)
        {
            // Only a single comparison or a single spatial test is parsed here. AND, OR, NOT,
            // LIKE, IN, NULL tests and the other spatial operators such as WITHIN or CONTAINS all
            // throw here, while FDO's filter parser accepts them.
            Match m = Spatial.Match(text ?? string.Empty);
            if (m.Success)
            {
                return new SpatialFilter(m.Groups[1].Value, m.Groups[2].Value.ToUpperInvariant() == "INTERSECTS", new WKTReader().Read(m.Groups[3].Value));
            }
            m = Comparison.Match(text ?? string.Empty);
            if (m.Success)
            {
                var value = Expression.Expression.Parse(m.Groups[3].Value) as Expression.ValueExpression;
                if (value != null)
                {
                    return new ComparisonFilter(m.Groups[1].Value, m.Groups[2].Value, value.Raw);
                }
            }
            throw new FdoException("Can't parse filter '" + text + "'.");
        }

        /// <summary>
        /// Whether a feature passes; values gives a property's value (an NTS geometry for a geometry property).
        /// </summary>
        internal abstract bool Matches(Func<string, object> values);

        private class ComparisonFilter : Filter
        {
            private readonly string _name;
            private readonly string _op;
            private readonly object _value;

            public ComparisonFilter(string name, string op, object value)
            {
                _name = name;
                _op = op;
                _value = value;
            }

            internal override bool Matches(Func<string, object> values)
            {
                object v = values(_name);
                if (v == null)
                {
                    return false;
                }
                int c;
                double a, b;
                if (v is IConvertible && !(v is string) && !(_value is string)
                    && double.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                    && double.TryParse(Convert.ToString(_value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out b))
                {
                    c = a.CompareTo(b);
                }
                else
                {
                    c = string.CompareOrdinal(Convert.ToString(v, CultureInfo.InvariantCulture), Convert.ToString(_value, CultureInfo.InvariantCulture));
                }
                switch (_op)
                {
                    case "=": return c == 0;
                    case "<>": return c != 0;
                    case "<": return c < 0;
                    case ">": return c > 0;
                    case "<=": return c <= 0;
                    default: return c >= 0;
                }
            }
        }

        private class SpatialFilter : Filter
        {
            private readonly string _name;
            private readonly bool _exact;
            private readonly NtsGeometry _geometry;

            public SpatialFilter(string name, bool exact, NtsGeometry geometry)
            {
                _name = name;
                _exact = exact;
                _geometry = geometry;
            }

            internal override bool Matches(Func<string, object> values)
            {
                var g = values(_name) as NtsGeometry;
                if (g == null || g.IsEmpty)
                {
                    return false;
                }
                return _exact ? g.Intersects(_geometry) : g.EnvelopeInternal.Intersects(_geometry.EnvelopeInternal);
            }
        }
    }
}
