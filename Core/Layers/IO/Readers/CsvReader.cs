/*
 * Reads a delimited text file into NetTopologySuite features in batches. The constructor opens the
 * file and guesses the delimiter from the first line. It then reads the header, whose columns
 * become CSVMap entries with a name, a type and a CsvHelper converter, and from the column names
 * it picks one of three feature builders. Read walks records from the current CsvHelper position,
 * asks the builder for a blank feature and feeds it each column value, so the builder decides
 * which columns become geometry and which become attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using NetTopologySuite.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Core.Layers.Interfaces;
using GeoAPI.CoordinateSystems;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;

namespace Core.Layers.IO.Readers
{
   public class CsvReader : BaseReader, IFeatureReader, IDisposable
    {
        /// <summary>
        /// True while CsvHelper is positioned on an unread data record; ParseHeader sets it and
        /// Read advances it after each feature.
        /// </summary>
        bool _canRead = false;
        bool _isDisposed = false;
        Stream _stream;
        StreamReader _reader;
        CsvHelper.CsvReader _csvReader;
        /// <summary>
        /// Holds only the Geometry definition, which the constructor hands to the settings object
        /// before the file is opened.
        /// </summary>
        List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();
        /// <summary>
        /// Keyed by the full column header text, e.g. "Speed:d", which is also the key passed to
        /// GetField; the value carries the split name and type.
        /// </summary>
        Dictionary<string, CSVMap> _map = new Dictionary<string, CSVMap>();
        bool _first = true;
        IFeatureBuilder _builder;

        public CsvReader(ILayerIOSettings settings)
            : base(settings)
        {
            _ad.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
            settings.AtrributeDefinitions = _ad;
            // FileShare.ReadWrite lets other processes keep the file open for writing while this
            // reader holds it.
            _stream = File.Open(ConnectionString, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            _reader = new StreamReader(_stream);
            //some detection stuff for CSV settings
            string header = _reader.ReadLine();
            // The header line is read only to guess the delimiter, so the stream is rewound and
            // read by a new reader, which skips a byte order mark again; otherwise CsvHelper would
            // start after the header or see stale buffered text.
            _stream.Seek(0, SeekOrigin.Begin);
            _reader = new StreamReader(_stream);
            _csvReader = new CsvHelper.CsvReader(_reader);
            _csvReader.Configuration.HasHeaderRecord = true;
            // An empty file gives a null header, which leaves CsvHelper's default delimiter in
            // place.
            if (header != null) _csvReader.Configuration.Delimiter = GuessDelimiter(header);

            //Let the Builder extract the attribute defintion
            ParseHeader();

        }
        private string GuessDelimiter(string header)
        {
            // Semicolons win only when strictly more frequent: "a;b;c,d" has two against one and
            // gives ";", while a tie such as "a;b,c" gives ",".
            return (header.Count(x => x == ';') > header.Count(x => x == ',')) ? ";" : ",";
        }

        void ParseHeader()
        {
            // The first Read loads the header row, ReadHeader stores it as the header record, and
            // the second Read moves onto the first data row, so a file with only a header leaves
            // _canRead false and Read returns nothing.
            _canRead = _csvReader.Read() && _csvReader.ReadHeader() && _csvReader.Read();
            foreach (string s in _csvReader.Context.HeaderRecord)
            {
                var map = new CSVMap();
                map.ColumnHeader = s;
                string[] sp = Regex.Split(s, @":");
                // A header of the form name:type splits into two parts, so "Speed:d" becomes name
                // Speed of type double, while "Speed" or "a:b:c" keep the whole text as a string
                // column.
                if (sp.Count() == 2)
                {
                    // Unknown type letters fall back to string in GetType, so "Speed:x" is read as
                    // a string named Speed.
                    map.Type = GetType(sp[1].ToLowerInvariant());
                    map.Name = sp[0];
                }
                else
                {
                    map.Type = typeof(string);
                    map.Name = s;
                }
                map.Converter = GetConverter(map.Type);
                // Dictionary.Add throws on a repeated header text, so two identical column headers
                // stop construction.
                _map.Add(s, map);
            }
            // The builder is chosen only after every column is mapped, because GetBuilder inspects
            // all mapped names.
            _builder = GetBuilder();
        }
        //Read the the next N FeatureRows
        public IEnumerable<Feature> Read(int count)
        {
            List<Feature> features = new List<Feature>();
            WKTReader wktReader = new WKTReader();
            try
            {
                // A count below one or an exhausted file returns an empty list without moving the
                // CSV position.
                if (count < 1 || !_canRead)
                {
                    return features;
                }
                
                // A do-while fits because ParseHeader or the previous call already advanced onto
                // an unread record; the loop consumes it, then advances. With five data rows,
                // Read(2) returns 2, 2, 1, then empty lists.
                do
                {
                    Feature f = _builder.New();
                    // The SRID is set on the point the builder created; a geometry column read
                    // below replaces that geometry with the WKT result.
                    f.Geometry.SRID = SRID;
                    foreach (var kvp in _map)
                    {
                        // Only a column whose full header text is geometry in any letter case is
                        // parsed as WKT; a header such as Geometry:s goes to the builder instead.
                        if (kvp.Key.Equals("geometry", StringComparison.OrdinalIgnoreCase))
                        {
                            f.Geometry = wktReader.Read(_csvReader.GetField(kvp.Key));
                        }
                        else
                        {
                            // Each other value is converted by the column's converter and passed
                            // to the builder under the split name, so the builder decides whether
                            // it becomes a coordinate or an attribute.
                            _builder.Update(f, kvp.Value.Name, _csvReader.GetField<object>(kvp.Key, kvp.Value.Converter));
                        }
                    } 
                    features.Add(f);
                    // Advancing after the row is built leaves the reader on the next unread record
                    // for the following call.
                    _canRead = _csvReader.Read();
                }
                while (_canRead && features.Count != count);
            }
            catch (Exception ex)
            {
                // Errors such as malformed WKT or an unparsable number are written to the console
                // and rethrown, so the caller gets no partial batch.
                Console.WriteLine(ex);
                throw;
            }
            return features;
        }

        /// <summary>
        /// Maps the lower-cased suffix after the colon to a CLR type: s to string, d to double, i
        /// to int, anything else to string.
        /// </summary>
        private Type GetType(string s)
        {
            if ("s".Equals(s)) return typeof(string);
            if ("d".Equals(s)) return typeof(double);
            if ("i".Equals(s)) return typeof(int);
            return typeof(string);
        }
        /// <summary>
        /// Picks the CsvHelper converter matching the type from GetType; double uses
        /// DoubleInvariant so decimal points parse the same under any culture.
        /// </summary>
        private ITypeConverter GetConverter(Type t)
        {
            if (t == typeof(string)) return new StringConverter();
            if (t == typeof(int)) return new Int32Converter();
            if (t == typeof(double)) return new DoubleInvariant();
            return new StringConverter();
        }

        #region IFeatureReader implementation
        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            // Returns the chosen builder's schema, not _ad; the XYZ and GPS builders drop their
            // coordinate columns and add a Geometry entry.
            get { return _builder.Schema; }
        }

        public void Dispose()
        {
            // Locking the stream with the _isDisposed check lets concurrent Dispose calls release
            // the resources only once.
            lock (_stream)
            {
                if (!_isDisposed)
                {
                    _isDisposed = true;
                    _stream.Dispose();
                    _csvReader.Dispose();
                }
            }
        }
        #endregion


        public bool CanRead()
        {
            // Reports only whether the underlying stream is open and readable, not whether data
            // records remain, which _canRead tracks.
            return _stream != null && _stream.CanRead;
        }

        public IFeatureBuilder GetBuilder()
        {
            // Names are upper-cased for the checks, so x and y columns match as well as X and Y.
            var sel = _map.Where(x => x.Value.Name != null).Select(x => x.Value.Name.ToUpperInvariant()).ToList();
            #region is it x,y ?
            // The X and Y check runs first, so a file with X, Y and an sclGPS2 column is built as
            // points from X and Y.
            if (sel.Contains("X") && sel.Contains("Y"))
            {
                return new XYZFeatureBuilder(_map);
            }
            #endregion
            #region is it a GPS position column?
            if (sel.Contains("SCLGPS2"))
            {
                return new SclGPS2FeatureBuilder(_map);

            }
            #endregion

            // Any other column set keeps every column as an attribute on a 0,0,0 point.
            return new DefaultFeatureBuilder(_map);
        }
    }

    /// <summary>
    /// Keeps each column as a plain attribute, including any geometry column, under the names split
    /// from the headers.
    /// </summary>
    public class DefaultFeatureBuilder : IFeatureBuilder
    {
        public List<KeyValuePair<string, Type>> Schema { get; private set; }

        public DefaultFeatureBuilder(Dictionary<string, CSVMap> map)
        {
            Schema = new List<KeyValuePair<string, Type>>();
            foreach (var v in map)
            {
                Schema.Add(new KeyValuePair<string, Type>(v.Value.Name, v.Value.Type));
            }
        }

        public Feature New()
        {
            // Each feature gets its own zero point, which Read gives the SRID and may replace with
            // a WKT geometry.
            return new Feature(new Point(0, 0, 0), new AttributesTable());
        }

        public void Update(Feature f, string key, object value)
        {
            f.Attributes.AddAttribute(key, value);
        }
    }

    /// <summary>
    /// Builds point features from one text column named sclGPS2 in any case and keeps all other
    /// columns as attributes.
    /// </summary>
    public class SclGPS2FeatureBuilder : IFeatureBuilder
    {
        public List<KeyValuePair<string, Type>> Schema { get; private set; }

        public SclGPS2FeatureBuilder(Dictionary<string, CSVMap> map)
        {
            Schema = new List<KeyValuePair<string, Type>>();
            foreach (var v in map.Where(kvp => !kvp.Value.Name.Equals("sclGPS2", StringComparison.OrdinalIgnoreCase)))
            {
                Schema.Add(new KeyValuePair<string, Type>(v.Value.Name, v.Value.Type));
            }
            Schema.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
        }

        public Feature New()
        {
            // NaN coordinates remain when the GPS value is missing or does not match the pattern.
            return new Feature(new Point(double.NaN, double.NaN, double.NaN), new AttributesTable());
        }

        public void Update(Feature f, string key, object value)
        {
            // A null value adds neither a coordinate nor an attribute, so that attribute is absent
            // from the feature.
            if (value == null) return;
            string k = key.ToLowerInvariant();
            if ("sclgps2".Equals(k))
            {
                // The first number, before N, becomes Y and the second, before E, becomes X:
                // "47.25N,8.5E" gives Y 47.25 and X 8.5. Both need a decimal point with digits
                // after it, so "47N,8E" does not match.
                var m = _pattern.Match(value.ToString());
                if (m.Success)
                {
                    ((Point)f.Geometry).Y = Convert.ToDouble(m.Groups[1].Value, CultureInfo.InvariantCulture); //Allways use . as decimal separator!
                    ((Point)f.Geometry).X = Convert.ToDouble(m.Groups[2].Value, CultureInfo.InvariantCulture);
                }
            }
            else
            {
                f.Attributes.AddAttribute(key, value);
            }
        }
        /// <summary>
        /// Static, so one compiled pattern serves every builder instance.
        /// </summary>
        static Regex _pattern = new Regex(@"([0-9-]+\.\d+)N,([0-9-]+\.\d+)E", RegexOptions.Compiled);
    }

    public class XYZFeatureBuilder : IFeatureBuilder
    {
        public List<KeyValuePair<string, Type>> Schema { get; private set; }
        
        public XYZFeatureBuilder(Dictionary<string, CSVMap> map)
        {
            Schema = new List<KeyValuePair<string, Type>>();
            // The schema leaves out columns named exactly X, Y or Z and appends Geometry in their
            // place.
            foreach (var v in map.Where(x => !(x.Value.Name == "X" || x.Value.Name == "Y" || x.Value.Name == "Z")))
            {
                Schema.Add(new KeyValuePair<string, Type>(v.Value.Name, v.Value.Type));
            }
            Schema.Add(new KeyValuePair<string, Type>("Geometry", typeof(IGeometry)));
        }

        public Feature New()
        {
            // Any coordinate column absent from the file, such as a missing Z, stays NaN.
            return new Feature(new Point(double.NaN, double.NaN, double.NaN), new AttributesTable());
        }

        public void Update(Feature f, string key, object value)
        {
            // Keys are compared lower-cased, so x and X, including typed forms such as X:d after
            // splitting, reach the coordinate branches.
            string k = key.ToLowerInvariant();
            if("x".Equals(k))
            {
                ((Point)f.Geometry).X = Convert.ToDouble(value, CultureInfo.InvariantCulture); //Allways use . as decimal separator! 
                return;
            }
            if("y".Equals(k))
            {
                ((Point)f.Geometry).Y = Convert.ToDouble(value, CultureInfo.InvariantCulture); //Allways use . as decimal separator!
                return;
            }
            if("z".Equals(k))
            {
                ((Point)f.Geometry).Z = Convert.ToDouble(value, CultureInfo.InvariantCulture); //Allways use . as decimal separator!
                return;
            }
            
            f.Attributes.AddAttribute(key, value);
        }
    }

    /// <summary>
    /// CsvHelper converter used for :d columns, parsing with the invariant culture whatever the
    /// machine's settings.
    /// </summary>
    public class DoubleInvariant : ITypeConverter
    {
        #region ITypeConverter implementation
        public bool CanConvertFrom(Type type)
        {
            return type == typeof(string);
        }

        public bool CanConvertTo(Type type)
        {
            return type == typeof(double);
        }

        public object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            // NumberStyles.Any accepts signs, thousands separators and surrounding white space, so
            // "1,234.5" parses as 1234.5; empty or non-numeric text throws a FormatException.
            return  Double.Parse(text, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return value.ToString();
        }
        #endregion
    }
}
