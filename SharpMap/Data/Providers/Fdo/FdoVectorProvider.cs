/*
 * Reads one FDO feature class and answers SharpMap provider queries from it. The string
 * constructors open the connection and call Initialize, which picks the class by schema and class
 * name, or takes the first class of the first schema when either is null. Initialize then requires
 * a feature class with a single Int16, Int32 or Int64 identity and records the geometry and
 * identity property names. GetExtents, GetFeatureCount, GetFeature and GetObjectIDsInView each run
 * a Select on that class and walk its reader. GetFeature copies data properties into a row of a
 * table built lazily from the class definition. The Envelope-based IProvider members throw
 * NotSupportedException.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using SharpMap.Data;
using SharpMap.Utilities.Wfs;

using OSGeo.FDO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Filter;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Connections.Capabilities;
using OSGeo.FDO.Schema;

namespace SharpMap.Data.Providers.Fdo
{
    /// <summary>
    /// FdoVectorProvider provides access to a FDO FeatureClass
    /// </summary>
	[Serializable]
    public class FdoVectorProvider: FdoDataProvider, IProvider
    {  
		private string _schema;
		private string _class;
		/// <summary>
		/// Class definition whose Properties drive both CreateTable and GetFeature; set by
		/// Initialize or by the connection constructor.
		/// </summary>
		private FeatureClass _classDef;
		private FgfGeometryFactory _geomFactory;
		/// <summary>
		/// Geometry property name, read in GetExtents and used in the spatial filter of
		/// GetObjectIDsInView.
		/// </summary>
		private string _geometryField;
		private string _idField;
		/// <summary>
		/// Identity property type; it selects the reader getter used in GetObjectIDsInView.
		/// </summary>
		private DataType _idType;
		/// <summary>
		/// Built on the first GetFeature call and reused afterwards.
		/// </summary>
		private FeatureDataTable _table;
		/// <summary>
		/// Set only through SRID; the connection constructor is the only constructor here that
		/// assigns it.
		/// </summary>
		private int _SRID;
	        
		/// <summary>
		/// Initialization of FDO data provider with a given connection string 
		/// </summary>
		/// <example>
		/// Example if using an Oracle Provider with FDO
		/// <code>
		/// private FdoVectorProvider _fdoProvider;
		/// 
		/// private void InitializeMap()
		/// {
		///		_fdoProvider = new FdoVectorProvider("OSGeo.OracleProvider.3.3", "username=scott;password=password;service=Oracle_XE", "scott", "DEPT");
		///		SharpMap.Layers.VectorLayer fdoLayer = new SharpMap.Layers.VectorLayer("Oracle Dept", new FdoVectorProvider("OSGeo.OracleProvider.3.3", "username=scott;password=tiger;service=Oracle_XE", "scott", "DEPT"));
		///		myMap.Layers.Add(fdoLayer);
		/// }
		/// 
		/// </code>
		/// </example>
		/// <param name="providerName">FDO provider name</param>
		/// <param name="connectionString">FDO connection string</param>
		/// <param name="schemaName">Schema name of feature class</param>
		/// <param name="className">Name of feature class</param>
		public FdoVectorProvider(string providerName, string connectionString, string schemaName, string className)
			:base(providerName, connectionString)
		{
			// Stored before Initialize runs, because Initialize reads them back through SchemaName
			// and ClassName.
			_schema = schemaName;
			_class = className;

			_geomFactory = new FgfGeometryFactory();

			// Initialize runs a DescribeSchema command on the connection, so Open must come first.
			Open();
			Initialize();
		}

		/// <summary>
		/// Does not call Open or Initialize, so the schema, class name and identity fields keep
		/// their defaults.
		/// </summary>
		public FdoVectorProvider(IConnection connection, FeatureClass fc)
		{
			this.Connection = connection;

			this._classDef = fc as FeatureClass;
			this._geometryField = _classDef.GeometryProperty.Name;
            // Takes the text after the first five characters of the spatial context name, so
            // "EPSG:4326" gives 4326; Convert.ToInt32 throws if the rest is not a number.
            this.SRID = Convert.ToInt32(_classDef.GeometryProperty.SpatialContextAssociation.Substring("EPSG:".Length));

			this._geomFactory = new FgfGeometryFactory();
		}

		public FdoVectorProvider(string providerName, string connectionString)
			: base(providerName, connectionString)
		{
			// Schema and class stay null here, so Initialize falls back to the first class of the
			// first schema and fills both in.
			this._geomFactory = new FgfGeometryFactory();

			Open();
			Initialize();
		}
	    
		private void Initialize()
		{
			using (IDescribeSchema dscCmd = Connection.CreateCommand(CommandType.CommandType_DescribeSchema) as IDescribeSchema)
			{
				FeatureSchemaCollection cols = dscCmd.Execute();

				//Select specified class by schema and class
				ClassDefinition klass = null;
				if (SchemaName != null && ClassName != null)
				{
					// Lookups are by name; a missing schema or class raises an Exception naming
					// it.
					int index = cols.IndexOf(SchemaName);
					if (index < 0)
						throw new Exception("Schema " + SchemaName + " not found");
					int index2 = cols[index].Classes.IndexOf(ClassName);
					if (index2 < 0)
						throw new Exception("Class " + ClassName + " not found in schema " + SchemaName);

					klass = cols[index].Classes[index2];
				}

				//Select first class found
				else
				{
					klass = cols[0].Classes[0];
					// Records the chosen names so ClassName, used by CreateSelectCommand, refers
					// to this class.
					_class = klass.Name;
					_schema = cols[0].Name;
				}

				if (klass.ClassType != ClassType.ClassType_FeatureClass)
					throw new Exception("The given class is not a feature class");

				//Only supports classes with single id of Int16, Int32 or Int 64
				if (klass.IdentityProperties.Count != 1)
					throw new Exception("Only one identity property is supported");

				// GetObjectIDsInView's switch reads only these three identity types, so any other
				// type is rejected here.
				if (klass.IdentityProperties[0].DataType != DataType.DataType_Int16 && klass.IdentityProperties[0].DataType != DataType.DataType_Int32 &&
					klass.IdentityProperties[0].DataType != DataType.DataType_Int64)
					throw new Exception("Identity property must be Int16, Int32 or Int64");

				// The class-type check above guarantees this cast yields a FeatureClass.
				_classDef = klass as FeatureClass;

				_geometryField = _classDef.GeometryProperty.Name;
				_idField = _classDef.IdentityProperties[0].Name;
				_idType = _classDef.IdentityProperties[0].DataType;
			}
		}

		/// <summary>
		/// This method closes the FDO provider
		/// </summary>
		public void Close()
		{
			Connection.Close();
		}

	    #region IProvider Members

        /// <summary>
        /// Provider connectionID
        /// </summary>
		public string ConnectionID
		{
			get { return Connection.ConnectionString; }
		}

        /// <summary>
        /// Not Implemeted
        /// </summary>
        /// <param name="box"></param>
        /// <param name="ds"></param>
        public void ExecuteIntersectionQuery(WfsFeatureTypeInfo.BoundingBox box, FeatureDataSet ds)
        {
		    throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Not Implemeted
        /// </summary>
        /// <param name="geom"></param>
        /// <param name="ds"></param>
        public void ExecuteIntersectionQuery(Geometry geom, FeatureDataSet ds)
        {
		    throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets the extents of a feature class
        /// </summary>
        /// <returns>A BoundingBox of a features class</returns>
        public WfsFeatureTypeInfo.BoundingBox GetExtents()
        {
			// Reads every feature in the class and decodes each FGF geometry. It widens the min
			// and max values from each envelope. For example, envelopes (0,0)-(2,1) and
			// (1,-1)-(3,0) give (0,-1)-(3,1).
			ISelect select = CreateSelectCommand();

			double? minx = null, miny = null, maxx = null, maxy = null;
			IEnvelope extents = null;

			using (select)
			using (IFeatureReader fr = select.Execute())
			{
				while (fr.ReadNext())
				{
					byte[] fgfGeom = fr.GetGeometry(_geometryField);
					using (OSGeo.FDO.Geometry.IGeometry geometry = _geomFactory.CreateGeometryFromFgf(fgfGeom))
					{
						OSGeo.FDO.Geometry.IEnvelope envelope = geometry.Envelope;
						// Comparing against a null nullable is false, so the HasValue test is what
						// lets the first envelope set each bound.
						if (!maxx.HasValue || envelope.MaxX > maxx) maxx = envelope.MaxX;
						if (!maxy.HasValue || envelope.MaxY > maxy) maxy = envelope.MaxY;
						if (!minx.HasValue || envelope.MinX < minx) minx = envelope.MinX;
						if (!miny.HasValue || envelope.MinY < miny) miny = envelope.MinY;
						// The envelope is disposed here; the geometry is disposed by its using
						// block.
						envelope.Dispose();
					}
				}
			}

			// An empty class leaves every bound null, and the method returns null.
			if (minx.HasValue && miny.HasValue && maxx.HasValue && maxy.HasValue)
				return new Core.Utils.TypesSharpMap.TelvirenBoundingBox(minx.Value, miny.Value, maxx.Value, maxy.Value);

			return null;
        }

        /// <summary>
        /// Gets the Feature class name
        /// </summary>
        public string ClassName
        {
			get { return _class; }
		}

        /// <summary>
        /// Gets the Feature Schema name
        /// </summary>
        public string SchemaName
        {
			get { return _schema; }
        }

        /// <summary>
        /// Returns the datarow of the passed RowID
        /// </summary>
        /// <param name="RowID">FDO identity id</param>
        /// <returns>datarow that belongs to the passed RowID</returns>
        public SharpMap.Data.FeatureDataRow GetFeature(uint RowID)
		{
			// The row comes from NewRow and is not added to the table, so each call returns a
			// detached row.
			if (_table == null)
				_table = CreateTable();

			FeatureDataRow row = _table.NewRow();

			using (ISelect select = CreateSelectCommand())
			{
				// The filter is plain FDO text built from the identity name and the unsigned id;
				// for an identity named FID and RowID 42 it reads "FID = 42".
				select.Filter = Filter.Parse(_idField + " = " + RowID);
				using (IFeatureReader fr = select.Execute())
				{
					if (fr.ReadNext())
					{
						foreach (PropertyDefinition prop in _classDef.Properties)
						{
							string propertyname = prop.Name;
							// Null properties are skipped and keep the row's default value.
							if (!fr.IsNull(propertyname))
							{
								DataPropertyDefinition dataProp = prop as DataPropertyDefinition;
								// Properties that are not data properties, such as the geometry,
								// are skipped, so they are never copied into the row.
								if (dataProp == null)
									continue;
								switch (dataProp.DataType)
								{
									case DataType.DataType_BLOB:
                                        // BLOB and CLOB both store the LOB's data, matching the
                                        // byte[] columns CreateTable adds for them.
                                        row[propertyname] = fr.GetLOB(propertyname).Data;
										break;
									case DataType.DataType_Boolean:
                                        row[propertyname] = fr.GetBoolean(propertyname);
										break;
									case DataType.DataType_Byte:
                                        row[propertyname] = fr.GetByte(propertyname);
										break;
									case DataType.DataType_CLOB:
                                        row[propertyname] = fr.GetLOB(propertyname).Data;
										break;
									case DataType.DataType_DateTime:
                                        row[propertyname] = fr.GetDateTime(propertyname);
										break;
									case DataType.DataType_Decimal:
                                        row[propertyname] = fr.GetDouble(propertyname);
										break;
									case DataType.DataType_Double:
                                        row[propertyname] = fr.GetDouble(propertyname);
										break;
									case DataType.DataType_Int16:
                                        row[propertyname] = fr.GetInt16(propertyname);
										break;
									case DataType.DataType_Int32:
                                        row[propertyname] = fr.GetInt32(propertyname);
										break;
									case DataType.DataType_Int64:
                                        row[propertyname] = fr.GetInt64(propertyname);
										break;
									case DataType.DataType_Single:
                                        row[propertyname] = fr.GetSingle(propertyname);
										break;
									case DataType.DataType_String:
                                        row[propertyname] = fr.GetString(propertyname);
										break;
								}
							}
						}
					}
					else
						row = null;
				}
			}
			return row;
		}
	    
		/// <summary>
		/// Creates a FeatureDataTable from the provider's FeatureClass
		/// </summary>
		/// <returns></returns>
		private FeatureDataTable CreateTable()
		{
			// Adds one typed column per data property. Property types outside this switch get no
			// column, and GetFeature's switch skips the same types.
			FeatureDataTable table = new FeatureDataTable();
			foreach (PropertyDefinition prop in _classDef.Properties)
			{
				string propertyName = prop.Name;
				DataPropertyDefinition dataProp = prop as DataPropertyDefinition;
				if (dataProp != null)
				{
					switch (dataProp.DataType)
					{
						case DataType.DataType_BLOB:
							table.Columns.Add(propertyName, typeof(byte[]));
							break;
						case DataType.DataType_Boolean:
							table.Columns.Add(propertyName, typeof(bool));
							break;
						case DataType.DataType_Byte:
							table.Columns.Add(propertyName, typeof(byte));
							break;
						case DataType.DataType_CLOB:
							table.Columns.Add(propertyName, typeof(byte[]));
							break;
						case DataType.DataType_DateTime:
							table.Columns.Add(propertyName, typeof(DateTime));
							break;
						case DataType.DataType_Decimal:
							table.Columns.Add(propertyName, typeof(decimal));
							break;
						case DataType.DataType_Double:
							table.Columns.Add(propertyName, typeof(double));
							break;
						case DataType.DataType_Int16:
							table.Columns.Add(propertyName, typeof(Int16));
							break;
						case DataType.DataType_Int32:
							table.Columns.Add(propertyName, typeof(Int32));
							break;
						case DataType.DataType_Int64:
							table.Columns.Add(propertyName, typeof(Int64));
							break;
						case DataType.DataType_Single:
							table.Columns.Add(propertyName, typeof(Single));
							break;
						case DataType.DataType_String:
							table.Columns.Add(propertyName, typeof(string));
							break;
					}
				}
			}
			return table;
		}
	    
		/// <summary>
		/// Returns the number of objects.
		/// </summary>
		/// <returns>number of objects as int</returns>
		public int GetFeatureCount()
		{
			// Counts by reading every feature; only the identity property is requested, so each
			// read carries no geometry or other attributes.
			int count = 0;
			
			using (ISelect select = CreateSelectCommand())
			{
				select.PropertyNames.Add(Expression.Parse(_idField) as Identifier);
				using (IFeatureReader fr = select.Execute())
				{
					while (fr.ReadNext())
						++count;
				}
			}

			return count;
		}
	    
		private ISelect CreateSelectCommand()
		{
			// The caller owns the returned command and disposes it, as every caller here does with
			// using.
			ISelect select = Connection.CreateCommand(CommandType.CommandType_Select) as ISelect;
			select.SetFeatureClassName(ClassName);

			return select;
		}

		public List<uint> GetObjectIDsInView(Core.Utils.TypesSharpMap.TelvirenBoundingBox bbox)
		{
			List<uint> features = new List<uint>();

			ISelect select = CreateSelectCommand();

			using (select)
			{
				string wktBounds = "POLYGON (({0} {1}, {2} {3}, {4} {5}, {6} {7}, {0} {1}))";
				// Invariant culture keeps '.' as the decimal separator in the WKT coordinates and
				// in the filter text.
				string wkt = String.Format(System.Globalization.CultureInfo.InvariantCulture, wktBounds, bbox.Min.X, bbox.Min.Y, bbox.Max.X, bbox.Min.Y, bbox.Max.X, bbox.Max.Y, bbox.Max.X, bbox.Max.Y, bbox.Min.X, bbox.Min.Y);
				// Filters on the geometry property with FDO's ENVELOPEINTERSECTS operator against
				// the polygon given as WKT.
				string query = String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ENVELOPEINTERSECTS GeomFromText('{1}')", _geometryField, wkt);

				select.Filter = Filter.Parse(query);

				using (IFeatureReader fr = select.Execute())
				{
					while (fr.ReadNext())
					{
						// The uint casts are unchecked by default: -1 becomes 4294967295, and an
						// Int64 keeps only its low 32 bits.
						switch (_idType)
						{
							case DataType.DataType_Int16:
								features.Add((uint)fr.GetInt16(_idField));
								break;
							case DataType.DataType_Int32:
								features.Add((uint)fr.GetInt32(_idField));
								break;
							case DataType.DataType_Int64:
								features.Add((uint)fr.GetInt64(_idField));
								break;
						}
					}
				}
			}

			return features;
		}

		#endregion

		/// <summary>
		/// Opens the data source
		/// </summary>
		public void Open()
		{
			// Opens only when not already open, so repeated calls, such as those from the
			// constructors, do nothing more.
			if (!IsOpen)
				Connection.Open();
		}

		/// <summary>
		/// Returns the connection state of the FDO connection.
		/// </summary>
		public bool IsOpen
		{
			get
			{
				return Connection.ConnectionState == ConnectionState.ConnectionState_Open;
			}
		}

        #region Properties

		/// <summary>
		/// Spatial reference ID (CS)
		/// </summary>
		public int SRID
		{
			get { return _SRID; }
			set { _SRID = value; }
		}
        #endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Disposes the FGF factory and the connection, after which none of the query methods
			// can run.
			_geomFactory.Dispose();
			Connection.Dispose();
		}

		#endregion

		/// <summary>
		/// The GeoAPI-typed IProvider members are not supported. Queries go through
		/// GetObjectIDsInView(TelvirenBoundingBox), GetFeature and GetExtents.
		/// </summary>
		public void ExecuteIntersectionQuery(Envelope box, FeatureDataSet ds)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Explicit implementation, so callers using the class type see the public GetExtents,
		/// which returns the WFS bounding box.
		/// </summary>
		Envelope IProvider.GetExtents()
		{
			throw new NotSupportedException();
		}

		public Collection<IGeometry> GetGeometriesInView(Envelope bbox)
		{
			throw new NotSupportedException();
		}

		IGeometry IProvider.GetGeometryByID(uint oid)
		{
			throw new NotSupportedException();
		}

		public Collection<uint> GetObjectIDsInView(Envelope bbox)
		{
			throw new NotSupportedException();
		}
	}
}
