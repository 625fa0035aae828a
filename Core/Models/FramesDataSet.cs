/*
 * A typed DataSet built in code. The constructor creates both tables, and each table overrides the
 * DataTable factory hooks so that new rows, clones and Select results use its own row type. Rows
 * read each column through GetTyped, which turns DBNull into StrongTypingException. Row properties
 * find their columns through the owning table's column properties. Column order is fixed by the
 * table constructors, and positional Rows.Add calls must follow it.
 */
using System;
using System.Data;

namespace Core.Models
{
    /// <summary>
    /// Typed data set of a recording's frames, kept as frames.xml beside the recording: one
    /// Location row per frame (time, GPS position and orientation) and one Image row per camera
    /// image of a frame, linked by Image.Location = Location.GUID.
    /// </summary>
    public class FramesDataSet : DataSet
    {
        /// <summary>
        /// Each new instance has its own empty tables; nothing is loaded here.
        /// </summary>
        public FramesDataSet()
        {
            // The data set and table names are the element names used when the set is written to
            // or read from XML.
            DataSetName = "FramesDataSet";
            Location = new LocationDataTable();
            Image = new ImageDataTable();
            // No relation is declared here, so keeping Image.Location pointing at an existing
            // Location.GUID is up to the code that fills the set.
            Tables.Add(Location);
            Tables.Add(Image);
        }

        /// <summary>
        /// Set once by the constructor; it is the same table object that sits in Tables.
        /// </summary>
        public LocationDataTable Location { get; private set; }

        public ImageDataTable Image { get; private set; }

        /// <summary>
        /// The Location table; its columns are in the order that Rows.Add(values) fills.
        /// </summary>
        public class LocationDataTable : TypedTableBase<LocationRow>
        {
            public LocationDataTable()
            {
                TableName = "Location";
                // Positional order is GUID, Lattitude, Longtitude, Stamp and so on to Qz;
                // inserting or moving a column shifts every value of a Rows.Add(values) call.
                GUIDColumn = Columns.Add("GUID", typeof(Guid));
                LattitudeColumn = Columns.Add("Lattitude", typeof(double));
                LongtitudeColumn = Columns.Add("Longtitude", typeof(double));
                StampColumn = Columns.Add("Stamp", typeof(DateTime));
                HeadingColumn = Columns.Add("Heading", typeof(double));
                AltitudeColumn = Columns.Add("Altitude", typeof(double));
                AzimuthColumn = Columns.Add("Azimuth", typeof(double));
                QualityColumn = Columns.Add("Quality", typeof(double));
                // A byte column, so counts above 255 cannot be stored.
                NumberOfSatallitesColumn = Columns.Add("NumberOfSatallites", typeof(byte));
                RollColumn = Columns.Add("Roll", typeof(double));
                PitchColumn = Columns.Add("Pitch", typeof(double));
                // The only reference-type column, yet NMEA still throws on DBNull instead of
                // returning null.
                NMEAColumn = Columns.Add("NMEA", typeof(string));
                QwColumn = Columns.Add("Qw", typeof(double));
                QxColumn = Columns.Add("Qx", typeof(double));
                QyColumn = Columns.Add("Qy", typeof(double));
                QzColumn = Columns.Add("Qz", typeof(double));
            }

            public DataColumn GUIDColumn { get; private set; }
            public DataColumn LattitudeColumn { get; private set; }
            public DataColumn LongtitudeColumn { get; private set; }
            public DataColumn StampColumn { get; private set; }
            public DataColumn HeadingColumn { get; private set; }
            public DataColumn AltitudeColumn { get; private set; }
            public DataColumn AzimuthColumn { get; private set; }
            public DataColumn QualityColumn { get; private set; }
            public DataColumn NumberOfSatallitesColumn { get; private set; }
            public DataColumn RollColumn { get; private set; }
            public DataColumn PitchColumn { get; private set; }
            public DataColumn NMEAColumn { get; private set; }
            public DataColumn QwColumn { get; private set; }
            public DataColumn QxColumn { get; private set; }
            public DataColumn QyColumn { get; private set; }
            public DataColumn QzColumn { get; private set; }

            /// <summary>
            /// Same as Rows.Count; the indexer below casts Rows[index], so the index must lie from
            /// 0 to Count - 1.
            /// </summary>
            public int Count
            {
                get { return Rows.Count; }
            }

            public LocationRow this[int index]
            {
                get { return (LocationRow)Rows[index]; }
            }

            /// <summary>
            /// Called by DataTable when it clones or copies the table, so the copy is a
            /// LocationDataTable with the same typed columns.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new LocationDataTable();
            }

            /// <summary>
            /// Also makes Select hand back LocationRow[] arrays.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(LocationRow);
            }

            /// <summary>
            /// Makes NewRow and Rows.Add build LocationRow objects, which the indexer and every row
            /// cast depend on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new LocationRow(builder);
            }
        }

        /// <summary>
        /// The Image table: the file and offset of one camera image of a Location row.
        /// </summary>
        public class ImageDataTable : TypedTableBase<ImageRow>
        {
            public ImageDataTable()
            {
                TableName = "Image";
                // The order GUID, Location, Path, File, Offset is the order of the values
                // AddImageRow passes.
                GUIDColumn = Columns.Add("GUID", typeof(Guid));
                LocationColumn = Columns.Add("Location", typeof(Guid));
                PathColumn = Columns.Add("Path", typeof(string));
                FileColumn = Columns.Add("File", typeof(string));
                OffsetColumn = Columns.Add("Offset", typeof(decimal));
            }

            public DataColumn GUIDColumn { get; private set; }
            public DataColumn LocationColumn { get; private set; }
            public DataColumn PathColumn { get; private set; }
            public DataColumn FileColumn { get; private set; }
            public DataColumn OffsetColumn { get; private set; }

            /// <summary>
            /// Adds an image of the given frame.
            /// </summary>
            public ImageRow AddImageRow(Guid GUID, LocationRow parentLocationRow, string Path, string File, decimal Offset)
            {
                // Stores the parent's GUID, not a row reference, and a null parent throws
                // NullReferenceException before any row is added. Example: AddImageRow(g, frame,
                // "cam1", "img.jpg", 0.5m) adds a row whose Location equals frame.GUID.
                return (ImageRow)Rows.Add(GUID, parentLocationRow.GUID, Path, File, Offset);
            }

            /// <summary>
            /// Used by Clone and Copy so the copy keeps the typed table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new ImageDataTable();
            }

            protected override Type GetRowType()
            {
                return typeof(ImageRow);
            }

            /// <summary>
            /// Lets the cast in AddImageRow and callers' casts succeed on new rows.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new ImageRow(builder);
            }
        }

        /// <summary>
        /// A frame. Reading a column that holds DBNull throws StrongTypingException; the Is...Null
        /// methods tell first.
        /// </summary>
        public class LocationRow : DataRow
        {
            /// <summary>
            /// Set once, since a row built from a DataRowBuilder belongs to that one table for its
            /// whole life.
            /// </summary>
            private readonly LocationDataTable _table;

            /// <summary>
            /// Internal, so rows are made through the table's NewRowFromBuilder rather than
            /// directly.
            /// </summary>
            internal LocationRow(DataRowBuilder builder)
                : base(builder)
            {
                _table = (LocationDataTable)Table;
            }

            public Guid GUID
            {
                get { return GetTyped<Guid>(this, _table.GUIDColumn); }
                // Setters write through the DataRow indexer, so the column's type check and the
                // table's change events apply.
                set { this[_table.GUIDColumn] = value; }
            }

            public double Lattitude
            {
                get { return GetTyped<double>(this, _table.LattitudeColumn); }
                set { this[_table.LattitudeColumn] = value; }
            }

            public double Longtitude
            {
                get { return GetTyped<double>(this, _table.LongtitudeColumn); }
                set { this[_table.LongtitudeColumn] = value; }
            }

            public DateTime Stamp
            {
                get { return GetTyped<DateTime>(this, _table.StampColumn); }
                set { this[_table.StampColumn] = value; }
            }

            public double Heading
            {
                get { return GetTyped<double>(this, _table.HeadingColumn); }
                set { this[_table.HeadingColumn] = value; }
            }

            public double Altitude
            {
                get { return GetTyped<double>(this, _table.AltitudeColumn); }
                set { this[_table.AltitudeColumn] = value; }
            }

            public double Azimuth
            {
                get { return GetTyped<double>(this, _table.AzimuthColumn); }
                set { this[_table.AzimuthColumn] = value; }
            }

            public double Quality
            {
                get { return GetTyped<double>(this, _table.QualityColumn); }
                set { this[_table.QualityColumn] = value; }
            }

            public byte NumberOfSatallites
            {
                get { return GetTyped<byte>(this, _table.NumberOfSatallitesColumn); }
                set { this[_table.NumberOfSatallitesColumn] = value; }
            }

            public double Roll
            {
                get { return GetTyped<double>(this, _table.RollColumn); }
                set { this[_table.RollColumn] = value; }
            }

            public double Pitch
            {
                get { return GetTyped<double>(this, _table.PitchColumn); }
                set { this[_table.PitchColumn] = value; }
            }

            public string NMEA
            {
                get { return GetTyped<string>(this, _table.NMEAColumn); }
                set { this[_table.NMEAColumn] = value; }
            }

            public double Qw
            {
                get { return GetTyped<double>(this, _table.QwColumn); }
                set { this[_table.QwColumn] = value; }
            }

            public double Qx
            {
                get { return GetTyped<double>(this, _table.QxColumn); }
                set { this[_table.QxColumn] = value; }
            }

            public double Qy
            {
                get { return GetTyped<double>(this, _table.QyColumn); }
                set { this[_table.QyColumn] = value; }
            }

            public double Qz
            {
                get { return GetTyped<double>(this, _table.QzColumn); }
                set { this[_table.QzColumn] = value; }
            }

            public bool IsLattitudeNull()
            {
                return IsNull(_table.LattitudeColumn);
            }

            public bool IsLongtitudeNull()
            {
                return IsNull(_table.LongtitudeColumn);
            }

            public bool IsStampNull()
            {
                return IsNull(_table.StampColumn);
            }

            public bool IsHeadingNull()
            {
                return IsNull(_table.HeadingColumn);
            }

            public bool IsAltitudeNull()
            {
                return IsNull(_table.AltitudeColumn);
            }

            public bool IsAzimuthNull()
            {
                return IsNull(_table.AzimuthColumn);
            }

            public bool IsRollNull()
            {
                return IsNull(_table.RollColumn);
            }

            public bool IsPitchNull()
            {
                return IsNull(_table.PitchColumn);
            }

            public bool IsNMEANull()
            {
                return IsNull(_table.NMEAColumn);
            }

            public bool IsQwNull()
            {
                return IsNull(_table.QwColumn);
            }

            public bool IsQxNull()
            {
                return IsNull(_table.QxColumn);
            }

            public bool IsQyNull()
            {
                return IsNull(_table.QyColumn);
            }

            public bool IsQzNull()
            {
                return IsNull(_table.QzColumn);
            }
        }

        /// <summary>
        /// A camera image of a frame.
        /// </summary>
        public class ImageRow : DataRow
        {
            private readonly ImageDataTable _table;

            internal ImageRow(DataRowBuilder builder)
                : base(builder)
            {
                _table = (ImageDataTable)Table;
            }

            public Guid GUID
            {
                get { return GetTyped<Guid>(this, _table.GUIDColumn); }
                set { this[_table.GUIDColumn] = value; }
            }

            /// <summary>
            /// The GUID of the frame's Location row.
            /// </summary>
            public Guid Location
            {
                // Reading it throws when no frame was linked and the column holds DBNull.
                get { return GetTyped<Guid>(this, _table.LocationColumn); }
                set { this[_table.LocationColumn] = value; }
            }

            public string Path
            {
                get { return GetTyped<string>(this, _table.PathColumn); }
                set { this[_table.PathColumn] = value; }
            }

            public string File
            {
                get { return GetTyped<string>(this, _table.FileColumn); }
                set { this[_table.FileColumn] = value; }
            }

            public decimal Offset
            {
                // Read as decimal; a DBNull offset throws like every other column.
                get { return GetTyped<decimal>(this, _table.OffsetColumn); }
                set { this[_table.OffsetColumn] = value; }
            }
        }

        /// <summary>
        /// Shared by both row types, since nested classes can reach this private member. A DBNull
        /// value throws with the column and table named, for example "The value for column
        /// 'Altitude' in table 'Location' is DBNull." Any other value is unboxed to T, which needs
        /// the exact stored type, so reading a double column as GetTyped&lt;float&gt; would throw
        /// InvalidCastException.
        /// </summary>
        private static T GetTyped<T>(DataRow row, DataColumn column)
        {
            // The indexer reads the row's current version, and on a deleted row it throws before
            // the DBNull check.
            object value = row[column];
            if (value is DBNull)
            {
                throw new StrongTypingException("The value for column '" + column.ColumnName + "' in table '" + row.Table.TableName + "' is DBNull.");
            }
            return (T)value;
        }
    }
}
