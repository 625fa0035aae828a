// Stand-in for OSGeo FDO: expressions (identifiers and literal values).
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using FdoException = OSGeo.FDO.Common.Exception;

namespace OSGeo.FDO.Expression
{
    /// <summary>
    /// Base of expressions.
    /// </summary>
    public abstract class Expression
    {
        /// <summary>
        /// Parses a property name, a 'quoted string' or a number.
        /// </summary>
        public static Expression Parse(string text)
        {
            string s = (text ?? string.Empty).Trim();
            if (s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'')
            {
                return new StringValue(s.Substring(1, s.Length - 2).Replace("''", "'"));
            }
            long l;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
            {
                return new Int64Value(l);
            }
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                return new DoubleValue(d);
            }
            if (s.Length > 0 && (char.IsLetter(s[0]) || s[0] == '_'))
            {
                return new Identifier(s.Trim('"'));
            }
            throw new FdoException("Can't parse expression '" + text + "'.");
        }
    }

    /// <summary>
    /// A property name.
    /// </summary>
    public class Identifier : Expression
    {
        /// <summary>
        /// Names a property.
        /// </summary>
        public Identifier(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The property name.
        /// </summary>
        public string Name { get; set; }
    }

    /// <summary>
    /// A list of property names.
    /// </summary>
    public class IdentifierCollection : Collection<Identifier>
    {
    }

    /// <summary>
    /// Base of values.
    /// </summary>
    public abstract class ValueExpression : Expression
    {
        internal abstract object Raw { get; }
    }

    /// <summary>
    /// Base of data values.
    /// </summary>
    public abstract class DataValue : ValueExpression
    {
    }

    /// <summary>
    /// A boolean value.
    /// </summary>
    public class BooleanValue : DataValue
    {
        /// <summary>Holds the value.</summary>
        public BooleanValue(bool value) { Boolean = value; }

        /// <summary>The value.</summary>
        public bool Boolean { get; set; }

        internal override object Raw { get { return Boolean; } }
    }

    /// <summary>
    /// A date and time value.
    /// </summary>
    public class DateTimeValue : DataValue
    {
        /// <summary>Holds the value.</summary>
        public DateTimeValue(DateTime value) { DateTime = value; }

        /// <summary>The value.</summary>
        public DateTime DateTime { get; set; }

        internal override object Raw { get { return DateTime; } }
    }

    /// <summary>
    /// A double value.
    /// </summary>
    public class DoubleValue : DataValue
    {
        /// <summary>Holds the value.</summary>
        public DoubleValue(double value) { Double = value; }

        /// <summary>The value.</summary>
        public double Double { get; set; }

        internal override object Raw { get { return Double; } }
    }

    /// <summary>
    /// A 32-bit integer value.
    /// </summary>
    public class Int32Value : DataValue
    {
        /// <summary>Holds the value.</summary>
        public Int32Value(int value) { Int32 = value; }

        /// <summary>The value.</summary>
        public int Int32 { get; set; }

        internal override object Raw { get { return Int32; } }
    }

    /// <summary>
    /// A 64-bit integer value.
    /// </summary>
    public class Int64Value : DataValue
    {
        /// <summary>Holds the value.</summary>
        public Int64Value(long value) { Int64 = value; }

        /// <summary>The value.</summary>
        public long Int64 { get; set; }

        internal override object Raw { get { return Int64; } }
    }

    /// <summary>
    /// A string value.
    /// </summary>
    public class StringValue : DataValue
    {
        /// <summary>Holds the value.</summary>
        public StringValue(string value) { String = value; }

        /// <summary>The value.</summary>
        public string String { get; set; }

        internal override object Raw { get { return String; } }
    }

    /// <summary>
    /// A BLOB or CLOB value.
    /// </summary>
    public class LOBValue : DataValue
    {
        /// <summary>Holds the value.</summary>
        public LOBValue(byte[] data) { Data = data; }

        /// <summary>The value.</summary>
        public byte[] Data { get; set; }

        internal override object Raw { get { return Data; } }
    }

    /// <summary>
    /// A geometry value as FGF bytes (WKB in this stand-in).
    /// </summary>
    public class GeometryValue : ValueExpression
    {
        /// <summary>Holds the value.</summary>
        public GeometryValue(byte[] geometry) { Geometry = geometry; }

        /// <summary>The value.</summary>
        public byte[] Geometry { get; set; }

        internal override object Raw { get { return Geometry; } }
    }
}
