// Stand-in for OSGeo FDO: the providers. OSGeo.SHP reads and writes shapefiles through
// NetTopologySuite.IO.Esri.Shapefile (one schema "Default", one class per .shp file, an
// auto-generated "FeatId" identity and a "Geometry" property); every other provider refuses to open.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Schema;
using FdoException = OSGeo.FDO.Common.Exception;
using Nts = NetTopologySuite.Geometries;
using Row = System.Collections.Generic.Dictionary<string, object>;

namespace OSGeo.FDO.Providers
{
    /// <summary>
    /// A provider that isn't available here: Open throws.
    /// </summary>
    internal class PlainConnection : IConnection
    {
        private readonly string _provider;

        public PlainConnection(string provider)
        {
            _provider = provider;
        }

        public string ConnectionString { get; set; }

        public ConnectionState ConnectionState
        {
            get { return ConnectionState.ConnectionState_Closed; }
        }

        public ConnectionState Open()
        {
            // This always throws, whatever the connection string, where FDO would open the named
            // provider.
            throw new FdoException("Provider '" + _provider + "' is not available; only OSGeo.SHP is.");
        }

        public void Close()
        {
        }

        public ICommand CreateCommand(CommandType commandType)
        {
            throw new FdoException("The connection is not open.");
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The shapefile provider; DefaultFileLocation names a folder of shapefiles or one .shp file.
    /// </summary>
    internal class ShpConnection : IConnection
    {
        internal const string SchemaName = "Default";
        internal const string IdName = "FeatId";
        internal const string GeometryName = "Geometry";

        private string _location;

        public string ConnectionString { get; set; }

        public ConnectionState ConnectionState { get; private set; }

        public ConnectionState Open()
        {
            _location = null;
            // Only DefaultFileLocation is read; any other parameter, such as the shapefile
            // provider's TemporaryFileLocation, is ignored here.
            foreach (string part in (ConnectionString ?? string.Empty).Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim().Equals("DefaultFileLocation", StringComparison.OrdinalIgnoreCase))
                {
                    _location = part.Substring(eq + 1).Trim().Trim('"');
                }
            }
            if (string.IsNullOrEmpty(_location) || !(Directory.Exists(_location) || File.Exists(_location)))
            {
                throw new FdoException("DefaultFileLocation '" + _location + "' is not an existing folder or file.");
            }
            ConnectionState = ConnectionState.ConnectionState_Open;
            return ConnectionState;
        }

        public void Close()
        {
            ConnectionState = ConnectionState.ConnectionState_Closed;
        }

        public void Dispose()
        {
            Close();
        }

        public ICommand CreateCommand(CommandType commandType)
        {
            if (ConnectionState != ConnectionState.ConnectionState_Open)
            {
                throw new FdoException("The connection is not open.");
            }
            // Only these four commands exist in this stub. FDO's shapefile provider also offers
            // commands such as Update, Delete, SelectAggregates and GetSpatialContexts, which
            // throw here.
            switch (commandType)
            {
                case CommandType.CommandType_Select:
                    return new Select(this);
                case CommandType.CommandType_Insert:
                    return new Insert(this);
                case CommandType.CommandType_DescribeSchema:
                    return new DescribeSchema(this);
                case CommandType.CommandType_ApplySchema:
                    return new ApplySchema(this);
            }
            throw new FdoException("Command " + commandType + " is not supported.");
        }

        internal string Folder
        {
            get { return Directory.Exists(_location) ? _location : Path.GetDirectoryName(Path.GetFullPath(_location)); }
        }

        internal IEnumerable<string> Files
        {
            get
            {
                if (!Directory.Exists(_location))
                {
                    return new[] { _location };
                }
                return Directory.GetFiles(_location)
                    .Where(f => Path.GetExtension(f).Equals(".shp", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.Ordinal);
            }
        }

        /// <summary>
        /// The .shp file of a class ("name" or "Default:name").
        /// </summary>
        internal string PathOf(string className)
        {
            string name = (className ?? string.Empty).Substring((className ?? string.Empty).IndexOf(':') + 1);
            string path = Files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            if (path == null)
            {
                throw new FdoException("Feature class '" + className + "' not found.");
            }
            return path;
        }

        internal static FeatureClass Describe(string path)
        {
            using (var reader = Shapefile.OpenRead(path))
            {
                var fc = new FeatureClass(Path.GetFileNameWithoutExtension(path), string.Empty);
                var id = new DataPropertyDefinition(IdName, string.Empty)
                {
                    DataType = DataType.DataType_Int32,
                    IsAutoGenerated = true,
                    ReadOnly = true,
                    Nullable = false
                };
                fc.Properties.Add(id);
                fc.IdentityProperties.Add(id);
                foreach (DbfField f in reader.Fields)
                {
                    fc.Properties.Add(new DataPropertyDefinition(f.Name, string.Empty) { DataType = TypeOf(f), Length = f.Length });
                }
                ShapeType type = new ShapefileWriterOptions(reader).ShapeType;
                string kind = type.ToString();
                var geometry = new GeometricPropertyDefinition(GeometryName, string.Empty)
                {
                    GeometryTypes = (int)(kind.StartsWith("Polygon") ? GeometricType.GeometricType_Surface
                        : kind.StartsWith("PolyLine") ? GeometricType.GeometricType_Curve : GeometricType.GeometricType_Point),
                    HasElevation = kind.EndsWith("ZM"),
                    SpatialContextAssociation = SpatialContext(reader.Projection)
                };
                fc.Properties.Add(geometry);
                fc.GeometryProperty = geometry;
                return fc;
            }
        }

        /// <summary>
        /// "EPSG:code" from the .prj's outermost EPSG authority (RD New without one gives 28992);
        /// EPSG:4326 when there is none.
        /// </summary>
        private static string SpatialContext(string prj)
        {
            if (!string.IsNullOrEmpty(prj))
            {
                MatchCollection ms = Regex.Matches(prj, @"AUTHORITY\s*\[\s*""EPSG""\s*,\s*""?(\d+)""?\s*\]", RegexOptions.IgnoreCase);
                if (ms.Count > 0)
                {
                    return "EPSG:" + ms[ms.Count - 1].Groups[1].Value;
                }
                if (Regex.IsMatch(prj, @"RD[_ ]New", RegexOptions.IgnoreCase))
                {
                    return "EPSG:28992";
                }
            }
            return "EPSG:4326";
        }

        private static DataType TypeOf(DbfField f)
        {
            if (f is DbfNumericInt32Field) return DataType.DataType_Int32;
            if (f is DbfNumericInt64Field) return DataType.DataType_Int64;
            if (f is DbfNumericDecimalField) return DataType.DataType_Decimal;
            if (f is DbfNumericDoubleField || f is DbfFloatField) return DataType.DataType_Double;
            if (f is DbfLogicalField) return DataType.DataType_Boolean;
            if (f is DbfDateField) return DataType.DataType_DateTime;
            return DataType.DataType_String;
        }

        /// <summary>
        /// Converts a value to what the field stores.
        /// </summary>
        private static object Coerce(object value, DbfField f)
        {
            if (value == null)
            {
                return null;
            }
            switch (TypeOf(f))
            {
                case DataType.DataType_Int32: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                case DataType.DataType_Int64: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
                case DataType.DataType_Decimal: return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                case DataType.DataType_Double: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case DataType.DataType_Boolean: return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
                case DataType.DataType_DateTime: return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The records of a shapefile (deleted ones skipped) as name/value rows; a multi line or
        /// multi polygon of one part comes back as that part.
        /// </summary>
        internal static IEnumerable<Row> ReadRows(string path)
        {
            using (var reader = Shapefile.OpenRead(path))
            {
                int id = 0;
                bool deleted;
                while (reader.Read(out deleted))
                {
                    id++;
                    if (deleted)
                    {
                        continue;
                    }
                    var row = new Row(StringComparer.Ordinal);
                    row[IdName] = id;
                    foreach (DbfField f in reader.Fields)
                    {
                        row[f.Name] = f.Value;
                    }
                    Nts.Geometry g = reader.Geometry;
                    if (g is Nts.MultiLineString || g is Nts.MultiPolygon)
                    {
                        g = g.NumGeometries == 1 ? g.GetGeometryN(0) : g;
                    }
                    row[GeometryName] = g == null || g.IsEmpty ? null : g;
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Rewrites the shapefile with its records and one more; returns the new FeatId.
        /// </summary>
        internal static int Append(string path, PropertyValueCollection values)
        {
            ShapefileWriterOptions options;
            using (var reader = Shapefile.OpenRead(path))
            {
                options = new ShapefileWriterOptions(reader);
            }
            List<Row> rows = ReadRows(path).ToList();
            var added = new Row(StringComparer.Ordinal);
            foreach (PropertyValue pv in values)
            {
                string name = pv.Name.Name;
                object raw = pv.Value == null ? null : pv.Value.Raw;
                if (pv.Value is GeometryValue)
                {
                    // A 2D geometry is read as 3D (Z NaN) for a ZM file, whose writer would
                    // otherwise take the Z values from elsewhere.
                    Nts.Geometry g = raw == null ? null : new WKBReader().Read((byte[])raw);
                    if (g != null && options.ShapeType.ToString().EndsWith("ZM"))
                    {
                        g = new WKBReader().Read(new WKBWriter(ByteOrder.LittleEndian, false, true).Write(g));
                    }
                    added[GeometryName] = g;
                    continue;
                }
                DbfField field = options.Fields.FirstOrDefault(f => f.Name == name);
                if (field == null)
                {
                    throw new FdoException("Property '" + name + "' can't be written.");
                }
                added[name] = Coerce(raw, field);
            }
            rows.Add(added);
            using (var writer = Shapefile.OpenWrite(path, options))
            {
                foreach (Row row in rows)
                {
                    object g;
                    writer.Geometry = row.TryGetValue(GeometryName, out g) ? (Nts.Geometry)g : null;
                    foreach (DbfField f in writer.Fields)
                    {
                        object v;
                        f.Value = row.TryGetValue(f.Name, out v) ? v : null;
                    }
                    writer.Write();
                }
            }
            return rows.Count;
        }

        /// <summary>
        /// Creates an empty shapefile for a feature class, unless it exists.
        /// </summary>
        internal void Create(FeatureClass fc)
        {
            string path = Path.Combine(Folder, fc.Name + ".shp");
            if (File.Exists(path))
            {
                return;
            }
            if (fc.GeometryProperty == null)
            {
                throw new FdoException("Feature class '" + fc.Name + "' has no geometry property.");
            }
            int kinds = fc.GeometryProperty.GeometryTypes;
            string kind = (kinds & (int)GeometricType.GeometricType_Surface) != 0 ? "Polygon"
                : (kinds & (int)GeometricType.GeometricType_Curve) != 0 ? "PolyLine" : "Point";
            var type = (ShapeType)Enum.Parse(typeof(ShapeType), kind + (fc.GeometryProperty.HasElevation ? "ZM" : string.Empty));
            var options = new ShapefileWriterOptions(type);
            foreach (DataPropertyDefinition p in fc.Properties.OfType<DataPropertyDefinition>().Where(p => !p.IsAutoGenerated))
            {
                switch (p.DataType)
                {
                    case DataType.DataType_Byte:
                    case DataType.DataType_Int16:
                    case DataType.DataType_Int32:
                        options.AddNumericInt32Field(p.Name);
                        break;
                    case DataType.DataType_Int64:
                        options.AddNumericInt64Field(p.Name);
                        break;
                    case DataType.DataType_Single:
                    case DataType.DataType_Double:
                    case DataType.DataType_Decimal:
                        options.AddNumericDoubleField(p.Name);
                        break;
                    case DataType.DataType_Boolean:
                        options.AddLogicalField(p.Name);
                        break;
                    case DataType.DataType_DateTime:
                        options.AddDateField(p.Name);
                        break;
                    case DataType.DataType_String:
                        options.AddCharacterField(p.Name, p.Length > 0 && p.Length < 254 ? p.Length : 254);
                        break;
                    default:
                        throw new FdoException("Data type " + p.DataType + " can't be stored in a shapefile.");
                }
            }
            using (Shapefile.OpenWrite(path, options))
            {
            }
        }
    }

    internal class DescribeSchema : IDescribeSchema
    {
        private readonly ShpConnection _connection;

        public DescribeSchema(ShpConnection connection)
        {
            _connection = connection;
        }

        public FeatureSchemaCollection Execute()
        {
            var schema = new FeatureSchema(ShpConnection.SchemaName, string.Empty);
            foreach (string path in _connection.Files)
            {
                schema.Classes.Add(ShpConnection.Describe(path));
            }
            return new FeatureSchemaCollection { schema };
        }

        public void Dispose()
        {
        }
    }

    internal class ApplySchema : IApplySchema
    {
        private readonly ShpConnection _connection;

        public ApplySchema(ShpConnection connection)
        {
            _connection = connection;
        }

        public FeatureSchema FeatureSchema { get; set; }

        public void Execute()
        {
            if (FeatureSchema == null)
            {
                throw new FdoException("No feature schema to apply.");
            }
            foreach (ClassDefinition c in FeatureSchema.Classes)
            {
                var fc = c as FeatureClass;
                if (fc == null)
                {
                    throw new FdoException("Class '" + c.Name + "' is not a feature class.");
                }
                _connection.Create(fc);
            }
        }

        public void Dispose()
        {
        }
    }

    internal class Select : ISelect
    {
        private readonly ShpConnection _connection;
        private string _className;

        public Select(ShpConnection connection)
        {
            _connection = connection;
            PropertyNames = new IdentifierCollection();
        }

        public Filter.Filter Filter { get; set; }

        public IdentifierCollection PropertyNames { get; private set; }

        public void SetFeatureClassName(string value)
        {
            _className = value;
        }

        /// <summary>
        /// PropertyNames is never read, so every row carries all the class's properties. In FDO, a
        /// non-empty PropertyNames limits the properties the reader returns.
        /// </summary>
        public IFeatureReader Execute()
        {
            return new FeatureReader(ShpConnection.ReadRows(_connection.PathOf(_className)), Filter);
        }

        public void Dispose()
        {
        }
    }

    internal class Insert : IInsert
    {
        private readonly ShpConnection _connection;
        private string _className;

        public Insert(ShpConnection connection)
        {
            _connection = connection;
            PropertyValues = new PropertyValueCollection();
        }

        public PropertyValueCollection PropertyValues { get; private set; }

        public void SetFeatureClassName(string value)
        {
            _className = value;
        }

        public IFeatureReader Execute()
        {
            int id = ShpConnection.Append(_connection.PathOf(_className), PropertyValues);
            var row = new Row(StringComparer.Ordinal) { { ShpConnection.IdName, id } };
            return new FeatureReader(new[] { row }, null);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Reads name/value rows; the geometry value is an NTS geometry handed out as WKB.
    /// </summary>
    internal class FeatureReader : IFeatureReader
    {
        private readonly IEnumerator<Row> _rows;
        private readonly Filter.Filter _filter;
        private Row _row;

        public FeatureReader(IEnumerable<Row> rows, Filter.Filter filter)
        {
            _rows = rows.GetEnumerator();
            _filter = filter;
        }

        public bool ReadNext()
        {
            while (_rows.MoveNext())
            {
                _row = _rows.Current;
                if (_filter == null || _filter.Matches(Value))
                {
                    return true;
                }
            }
            _row = null;
            return false;
        }

        private object Value(string name)
        {
            if (_row == null)
            {
                throw new FdoException("There is no current feature.");
            }
            object value;
            if (!_row.TryGetValue(name, out value))
            {
                throw new FdoException("Property '" + name + "' not found.");
            }
            return value;
        }

        private object NotNull(string name)
        {
            object value = Value(name);
            if (value == null)
            {
                throw new FdoException("Property '" + name + "' is null.");
            }
            return value;
        }

        public bool IsNull(string name)
        {
            return Value(name) == null;
        }

        public byte[] GetGeometry(string name)
        {
            var g = NotNull(name) as Nts.Geometry;
            if (g == null)
            {
                throw new FdoException("Property '" + name + "' is not a geometry.");
            }
            return FgfGeometryFactory.ToFgf(g);
        }

        /// <summary>
        /// Each getter converts whatever value the row holds, so GetString on a number or GetInt32
        /// on a numeric string succeeds here, where FDO's readers throw when the property isn't of
        /// the requested type.
        /// </summary>
        public bool GetBoolean(string name) { return Convert.ToBoolean(NotNull(name), CultureInfo.InvariantCulture); }

        public byte GetByte(string name) { return Convert.ToByte(NotNull(name), CultureInfo.InvariantCulture); }

        public DateTime GetDateTime(string name) { return Convert.ToDateTime(NotNull(name), CultureInfo.InvariantCulture); }

        public double GetDouble(string name) { return Convert.ToDouble(NotNull(name), CultureInfo.InvariantCulture); }

        public short GetInt16(string name) { return Convert.ToInt16(NotNull(name), CultureInfo.InvariantCulture); }

        public int GetInt32(string name) { return Convert.ToInt32(NotNull(name), CultureInfo.InvariantCulture); }

        public long GetInt64(string name) { return Convert.ToInt64(NotNull(name), CultureInfo.InvariantCulture); }

        public float GetSingle(string name) { return Convert.ToSingle(NotNull(name), CultureInfo.InvariantCulture); }

        public string GetString(string name) { return Convert.ToString(NotNull(name), CultureInfo.InvariantCulture); }

        public LOBValue GetLOB(string name)
        {
            object value = NotNull(name);
            // A value that is not a byte array is turned into its UTF-8 text bytes here, rather
            // than being refused as not a LOB.
            return new LOBValue(value as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)));
        }

        public void Close()
        {
            _rows.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
