/*
 * Stores layers in a SQLite database loaded with the SpatiaLite extension. Open must run first: it
 * sets up the single connection that every other method uses through Command, Execute and Scalar,
 * which bind values to positional ? parameters. Create makes a layer's table and geometry column,
 * and Retrieve reads features back as WKT with their SRID and typed attributes. Insert, Update and
 * Delete write features keyed by their ID_FIELD attribute. Table and column names pass through
 * Quote, and values pass only as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite
{
    /// <summary>
    /// Keeps layers in a SpatiaLite database file: one table per layer with an "id" key, the
    /// attribute columns and a SpatiaLite geometry column.
    /// </summary>
    public class SqliteSpatialDbLayerProvider : ISpatialDbLayerProvider
    {
        /// <summary>
        /// The SRID that new geometry columns get: WGS84.
        /// </summary>
        public const int DefaultSRID = 4326;

        /// <summary>
        /// Null until Open runs and again after Close.
        /// </summary>
        private SQLiteConnection _connection;

        /// <summary>
        /// The SRID of the layer last opened or created.
        /// </summary>
        public int SRID { get; private set; }

        public SqliteSpatialDbLayerProvider()
        {
            SRID = DefaultSRID;
        }

        /// <summary>
        /// Opens (or makes) the file and loads SpatiaLite; a new file gets the spatial metadata.
        /// </summary>
        public void Open(FileInfo file)
        {
            // Closing first means a second Open disposes the previous connection before making the
            // new one.
            Close();
            _connection = new SQLiteConnection("Data Source=" + file.FullName);
            _connection.Open();
            _connection.EnableExtensions(true);
            // Loading the extension works only after EnableExtensions(true) has been called on the
            // open connection.
            Execute("SELECT load_extension('mod_spatialite.dll')");
            // A file with no schema objects is treated as new and gets the spatial metadata
            // tables; an existing database keeps its own.
            if (Convert.ToInt64(Scalar("SELECT count(*) FROM sqlite_master")) == 0)
            {
                Execute("SELECT InitSpatialMetadata(1)");
            }
        }

        public void Close()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
        }

        public List<KeyValuePair<string, Type>> GetSchema(string layerName)
        {
            var schema = new List<KeyValuePair<string, Type>>();
            using (var cmd = Command("PRAGMA table_info(" + Quote(layerName) + ")"))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var name = reader.GetString(1);
                    if (IsReserved(name)) continue;
                    // Declared types map back coarsely: a column made from int or bool reads back
                    // as long, and one made from float reads back as double.
                    schema.Add(new KeyValuePair<string, Type>(name, ToType(reader.GetString(2))));
                }
            }
            return schema;
        }

        public int GetSRID(string layerName)
        {
            // The table name is compared case-insensitively; with no geometry column registered
            // the default SRID is used, and the SRID property is updated either way.
            var srid = Scalar("SELECT srid FROM geometry_columns WHERE lower(f_table_name) = lower(?)", layerName);
            SRID = srid == null || srid is DBNull ? DefaultSRID : Convert.ToInt32(srid);
            return SRID;
        }

        public void Create(string layerName, List<KeyValuePair<string, Type>> schema)
        {
            // Reserved and geometry-typed entries are left out, because the provider adds the key
            // and the geometry column itself; for example, [("name", string), ("speed", double)]
            // gives the key, "name" TEXT and "speed" REAL.
            var columns = (schema ?? new List<KeyValuePair<string, Type>>())
                .Where(x => !IsReserved(x.Key) && !IsGeometry(x.Value))
                .Select(x => Quote(x.Key) + " " + ToSqlType(x.Value));
            Execute("CREATE TABLE " + Quote(layerName) + " (" +
                    string.Join(", ", new[] { Constants.ID_FIELD + " INTEGER PRIMARY KEY AUTOINCREMENT" }.Concat(columns)) + ")");
            SRID = DefaultSRID;
            // The geometry column takes any geometry type in two dimensions and gets the default
            // SRID, which Create also stores in the SRID property.
            Execute("SELECT AddGeometryColumn(?, ?, ?, 'GEOMETRY', 'XY')", layerName, Constants.GEOMETRY_FIELD, SRID);
        }

        /// <summary>
        /// Removes every feature of the layer; a layer that does not exist is left alone.
        /// </summary>
        public void Truncate(string layerName)
        {
            // Looks the table up by its exact name first, so truncating a missing table raises no
            // error.
            if (Convert.ToInt64(Scalar("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?", layerName)) > 0)
            {
                Execute("DELETE FROM " + Quote(layerName));
            }
        }

        public ILayer Retrieve(string layerName, IQueryFilter filter)
        {
            var layer = new Layer(layerName);
            var columns = GetSchema(layerName);
            // Result columns are fixed: 0 is the key, 1 the geometry as WKT, 2 its SRID, and the
            // attributes start at 3 in schema order.
            var sql = "SELECT " + Constants.ID_FIELD + ", AsText(" + Constants.GEOMETRY_FIELD + "), SRID(" + Constants.GEOMETRY_FIELD + ")" +
                      string.Concat(columns.Select(x => ", " + Quote(x.Key))) + " FROM " + Quote(layerName);
            var parameters = new object[0];
            if (filter != null)
            {
                // The filter's parameters are the only ones in this query, so they bind to its ?
                // placeholders in their own order.
                sql += " WHERE " + filter.Condition(Constants.GEOMETRY_FIELD);
                parameters = filter.Parameters;
            }

            using (var cmd = Command(sql, parameters))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    if (reader.IsDBNull(1)) continue;
                    var feature = layer.Features.Add(reader.GetString(1), Convert.ToInt32(reader.GetValue(2)));
                    feature.Attributes.Add(Constants.ID_FIELD, Convert.ToInt32(reader.GetValue(0)));
                    for (var i = 0; i < columns.Count; i++)
                    {
                        var value = reader.GetValue(i + 3);
                        // Each value is converted to its schema type, and SQL NULL becomes a null
                        // attribute.
                        feature.Attributes.Add(columns[i].Key, value is DBNull ? null : Convert.ChangeType(value, columns[i].Value));
                    }
                }
            }
            return layer;
        }

        public int Insert(string layerName, IFeature feature)
        {
            // Only attributes with a matching column are written; the key is never among them,
            // because GetSchema leaves it out.
            var attributes = Writable(layerName, feature);
            // Parameters are bound as WKT, then SRID, then the attribute values in the feature's
            // attribute order, which matches the column list.
            var sql = "INSERT INTO " + Quote(layerName) + " (" +
                      string.Join(", ", new[] { Constants.GEOMETRY_FIELD }.Concat(attributes.Select(x => Quote(x.Name)))) +
                      ") VALUES (GeomFromText(?, ?)" + string.Concat(attributes.Select(x => ", ?")) + ")";
            Execute(sql, new object[] { feature.Geometry.ToString(), GeometrySRID(feature) }.Concat(attributes.Select(x => x.Value)).ToArray());
            // Read on the same connection right after the insert, so it gives the new row's key.
            return Convert.ToInt32(Scalar("SELECT last_insert_rowid()"));
        }

        public void Update(string layerName, IFeature feature)
        {
            var attributes = Writable(layerName, feature);
            var sql = "UPDATE " + Quote(layerName) + " SET " + Constants.GEOMETRY_FIELD + " = GeomFromText(?, ?)" +
                      string.Concat(attributes.Select(x => ", " + Quote(x.Name) + " = ?")) + " WHERE " + Constants.ID_FIELD + " = ?";
            // The key is taken from the feature's ID_FIELD attribute and bound last; a feature
            // without that attribute binds NULL, which matches no row.
            Execute(sql, new object[] { feature.Geometry.ToString(), GeometrySRID(feature) }
                .Concat(attributes.Select(x => x.Value)).Concat(new[] { feature.Attributes[Constants.ID_FIELD] }).ToArray());
        }

        public void Delete(string layerName, IFeature feature)
        {
            // As in Update, a feature with no ID_FIELD attribute binds NULL and deletes nothing.
            Execute("DELETE FROM " + Quote(layerName) + " WHERE " + Constants.ID_FIELD + " = ?", feature.Attributes[Constants.ID_FIELD]);
        }

        /// <summary>
        /// The feature's attributes that the table has a column for, the key excepted.
        /// </summary>
        private List<IAttribute> Writable(string layerName, IFeature feature)
        {
            // Case-insensitive, so an attribute named Speed is written to the column speed.
            var columns = new HashSet<string>(GetSchema(layerName).Select(x => x.Key), StringComparer.OrdinalIgnoreCase);
            return feature.Attributes.Where(x => columns.Contains(x.Name)).ToList();
        }

        private int GeometrySRID(IFeature feature)
        {
            // An SRID of 0 or below falls back to the provider's SRID, as last read by GetSRID or
            // set by Create.
            return feature.Geometry.SRID > 0 ? feature.Geometry.SRID : SRID;
        }

        private static bool IsReserved(string name)
        {
            return name.Equals(Constants.ID_FIELD, StringComparison.OrdinalIgnoreCase) ||
                   name.Equals(Constants.GEOMETRY_FIELD, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsGeometry(Type type)
        {
            return typeof(NetTopologySuite.Geometries.Geometry).IsAssignableFrom(type) ||
                   typeof(Telviren.SDK.Interfaces.Geometries.IGeometry).IsAssignableFrom(type);
        }

        private static string ToSqlType(Type type)
        {
            // bool is stored as INTEGER; any type not listed, such as DateTime, becomes TEXT.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(bool)) return "INTEGER";
            if (type == typeof(double) || type == typeof(float) || type == typeof(decimal)) return "REAL";
            return "TEXT";
        }

        private static Type ToType(string sqlType)
        {
            switch (sqlType.ToUpperInvariant())
            {
                case "INTEGER":
                    return typeof(long);
                case "REAL":
                    return typeof(double);
                default:
                    return typeof(string);
            }
        }

        private static string Quote(string identifier)
        {
            // Wraps the name in double quotes and doubles any quote inside it, so a"b becomes
            // "a""b".
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        private DbCommand Command(string sql, params object[] parameters)
        {
            var cmd = _connection.CreateCommand();
            cmd.CommandText = sql;
            foreach (var value in parameters)
            {
                var parameter = cmd.CreateParameter();
                // null becomes DBNull.Value; values are added in order so that they match the ?
                // placeholders.
                parameter.Value = value ?? DBNull.Value;
                cmd.Parameters.Add(parameter);
            }
            return cmd;
        }

        private void Execute(string sql, params object[] parameters)
        {
            using (var cmd = Command(sql, parameters))
            {
                cmd.ExecuteNonQuery();
            }
        }

        private object Scalar(string sql, params object[] parameters)
        {
            using (var cmd = Command(sql, parameters))
            {
                return cmd.ExecuteScalar();
            }
        }
    }
}
