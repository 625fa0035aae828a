/*
 * Reads features from an FDO data source and converts them into NetTopologySuite features. The
 * constructor builds the geometry factories and runs Init. Init opens the connection, finds the
 * configured schema and feature class, records their attribute definitions and executes one
 * select, whose cursor stays open. Every later Read pulls further rows from that same cursor, so
 * pages follow in sequence and cannot rewind. Each row's FGF geometry buffer is parsed by the FDO
 * factory, converted shape by shape and stamped with the configured EPSG code, and data properties
 * become attributes.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Commands.Schema;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Geometry;
using OSGeo.FDO.Schema;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Core.Layers.IO.Readers
{
    public class OSGeoReader : BaseReader, Core.Layers.Interfaces.IO.IFeatureReader
    {
        private string _geometryFieldName;
        /// <summary>
        /// Opened in Init; the public Read returns nothing unless this connection is still open.
        /// </summary>
        private IConnection _connection = null;
        private ISelect _select = null;
        /// <summary>
        /// Forward-only row cursor from the single select, shared by all Read calls.
        /// </summary>
        private OSGeo.FDO.Commands.Feature.IFeatureReader _reader = null;
        /// <summary>
        /// Running count of returned features, increased at the end of each private Read.
        /// </summary>
        private int _read = 0;
        private FeatureClass _featureClass = null;
        private FeatureSchemaCollection _featureSchemaCollection = null;
        /// <summary>
        /// Parses FGF byte buffers into FDO geometries, which ConvertFdoGeometry then translates.
        /// </summary>
        private FgfGeometryFactory _fdoGeomFactory = null;
        private GeometryFactory _nsFactory = null;
        private WKBReader _nsWkbReader = null;
        private WKTReader _nsWktReader = null;
        
        /// <summary>
        /// Stored on the shared settings object, so anyone holding those settings can see the
        /// definitions Init builds; the setter copies the sequence into a list.
        /// </summary>
        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get
            {
                return Settings.AtrributeDefinitions;
            }
            set
            {
                Settings.AtrributeDefinitions = value.ToList();
            }
        }

        /// <summary>
        /// Init catches and prints every exception, so construction does not fail even when the
        /// source cannot be opened.
        /// </summary>
        public OSGeoReader(ILayerIOSettings iooptions)
            : base(iooptions)
        {
            _fdoGeomFactory = new FgfGeometryFactory();
            _nsFactory = new GeometryFactory();
            _nsWkbReader = new WKBReader();
            _nsWktReader = new WKTReader(_nsFactory);
            Init();
        }

        private void CheckOptions()
        {
            if (this.Settings == null) return;
            if (!Settings.Options.ContainsKey(Constants.PROVIDER)) return;
            if (!Settings.Options.ContainsKey(Constants.ConnectionString)) return;
            if (!Settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME)) return;
            if (!Settings.Options.ContainsKey(Constants.SCHEMA)) return;
        }
        
        /// <summary>
        /// Returns an empty list if the connection never opened or has closed; otherwise it
        /// collects up to count features from the open cursor.
        /// </summary>
        public IEnumerable<NetTopologySuite.Features.Feature> Read(int count)
        {
            List<Feature> list = new List<Feature>();
            if (_connection != null && _connection.ConnectionState == ConnectionState.ConnectionState_Open)
            {
                Read(count, list);
            }
            return list;
        }

        private void Init()
        {
            try
            {
                OSGeo.FDO.IConnectionManager connectionManager = OSGeo.FDO.ClientServices.FeatureAccessManager.GetConnectionManager();
                _connection = connectionManager.CreateConnection(Settings.Options[Constants.PROVIDER]);
                // Accepts a connection string either bare or with the prefix already in place; for
                // example, roads.shp becomes "DefaultFileLocation = roads.shp".
                if (ConnectionString.StartsWith("DefaultFileLocation ="))
                {
                    _connection.ConnectionString = ConnectionString;
                }
                else
                {
                    _connection.ConnectionString = "DefaultFileLocation = " + ConnectionString;
                }
                _connection.Open();
                // The select is set up here but executed only at the end of Init, after the schema
                // has been described.
                _select = ((ISelect)_connection.CreateCommand(CommandType.CommandType_Select));
                _select.SetFeatureClassName(Settings.Options[Constants.FEATURE_CLASS_NAME]);

                IDescribeSchema describeSchema = (IDescribeSchema)_connection.CreateCommand(CommandType.CommandType_DescribeSchema);
                _featureSchemaCollection = describeSchema.Execute();
                // Schema and class are matched by exact name from the options. Data properties go
                // into the definitions first, then geometric properties typed as IGeometry.
                FeatureSchema schema = _featureSchemaCollection.Cast<FeatureSchema>().FirstOrDefault(x => x.Name == Settings.Options[Constants.SCHEMA]);
                _featureClass = schema.Classes.Cast<FeatureClass>().FirstOrDefault(x => x.Name == Settings.Options[Constants.FEATURE_CLASS_NAME]);
                var attrList = new List<KeyValuePair<string, Type>>();
                foreach (var item in _featureClass.Properties.OfType<DataPropertyDefinition>())
                {
                    // GetType maps the FDO data type and falls back to string for any type it does
                    // not list.
                    attrList.Add(new KeyValuePair<string, Type>(item.Name, this.GetType(item.DataType)));
                }
                foreach (var item in _featureClass.Properties.OfType<GeometricPropertyDefinition>())
                {
                    attrList.Add(new KeyValuePair<string, Type>(item.Name, typeof(IGeometry)));
                }
                AttributeDefinitions = attrList;
                // Because the select runs last, the cursor exists only if every earlier step
                // succeeded.
                _reader = _select.Execute();
            }
            catch (Exception ex)
            {
                // A setup failure is printed and swallowed; fields assigned before the failure
                // keep their values.
                Console.WriteLine(ex);
            }
        }

        private void Read(int count, List<Feature> list)
        {
            // Loops until count features are collected or the cursor ends or throws. With count 0
            // the loop never starts, and a negative count reads to the end because the list size
            // never equals it.
            _geometryFieldName = _featureClass.GeometryProperty.Name;
            Boolean readNext = true;
            while (list.Count != count && readNext != false)
            {
                try
                {
                    // A ReadNext that throws is treated as the end of data for this call.
                    readNext = _reader.ReadNext();
                }
                catch (Exception) { readNext = false; }
                if (!readNext) break;
                // A row with a null geometry is consumed but yields no feature, so one page can
                // use more rows than it returns.
                if (!_reader.IsNull(_geometryFieldName))
                {
                    var shapeBuffer = _reader.GetGeometry(_geometryFieldName);
                    // The FDO geometry is disposed when this block exits, including when the
                    // continue below leaves it.
                    using (var fdoGeom = _fdoGeomFactory.CreateGeometryFromFgf(shapeBuffer))
                    {
                        var newFeature = new Feature();
                        newFeature.Geometry = ConvertFdoGeometry(fdoGeom, _fdoGeomFactory);
                        // An unsupported or failed conversion skips the row, which is still
                        // consumed from the cursor.
                        if (newFeature.Geometry == null) continue;
                        try
                        {
                            // If the EPSG lookup throws, the error is printed and the feature is
                            // kept without this SRID.
                            newFeature.Geometry.SRID = Core.Layers.Interfaces.EPSG_LIST.Entry[Epsg];
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                        newFeature.Attributes = new AttributesTable();
                        // Only data properties become attributes; the geometry property and any
                        // other kind are passed over.
                        foreach (var item in _featureClass.Properties)
                        {
                            var propertyDefinition = item as DataPropertyDefinition;
                            object obj = null;
                            if (propertyDefinition != null)
                            {
                                try
                                {
                                    // Null values are left out entirely, so features from one
                                    // reader can carry different attribute sets.
                                    if (!_reader.IsNull(propertyDefinition.Name))
                                    {
                                        switch (propertyDefinition.DataType)
                                        {
                                            case DataType.DataType_Int16: { obj = _reader.GetInt16(propertyDefinition.Name); break; }
                                            case DataType.DataType_Int32: { obj = _reader.GetInt32(propertyDefinition.Name); break; }
                                            case DataType.DataType_Int64: { obj = _reader.GetInt64(propertyDefinition.Name); break; }
                                            case DataType.DataType_Single: { obj = _reader.GetSingle(propertyDefinition.Name); break; }
                                            case DataType.DataType_String: { obj = _reader.GetString(propertyDefinition.Name); break; }
                                            case DataType.DataType_Double: { obj = _reader.GetDouble(propertyDefinition.Name); break; }
                                            case DataType.DataType_Boolean: { obj = _reader.GetBoolean(propertyDefinition.Name); break; }
                                            case DataType.DataType_Byte: { obj = _reader.GetByte(propertyDefinition.Name); break; }
                                            case DataType.DataType_DateTime: { obj = _reader.GetDateTime(propertyDefinition.Name); break; }
                                            // Decimal columns are read through GetDouble and cast,
                                            // which matches the decimal type GetType reports.
                                            case DataType.DataType_Decimal: { obj = (decimal)_reader.GetDouble(propertyDefinition.Name); break; }
                                        }
                                        // A data type missing from the switch still adds the
                                        // attribute, with a null value.
                                        newFeature.Attributes.AddAttribute(propertyDefinition.Name, obj);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A failed read drops only that attribute; the feature is
                                    // still added.
                                    Console.WriteLine(ex);
                                }

                               

                            }
                        }
                        list.Add(newFeature);
                    }
                }
            }
            // Adds this page's count to the running total.
            _read += list.Count;
        }
        /// <summary>
        /// Lists the same ten types as the switch in Read, so declared types match stored values;
        /// any other FDO type is reported as string.
        /// </summary>
        private Type GetType(DataType t)
        {
            switch (t)
            {
                case DataType.DataType_Int16: { return typeof(short); }
                case DataType.DataType_Int32: { return typeof(int); }
                case DataType.DataType_Int64: { return typeof(Int64); }
                case DataType.DataType_Single: { return typeof(Single); }
                case DataType.DataType_String: { return typeof(String); }
                case DataType.DataType_Double: { return typeof(Double); }
                case DataType.DataType_Boolean: { return typeof(Boolean); }
                case DataType.DataType_Byte: { return typeof(Byte); }
                case DataType.DataType_DateTime: { return typeof(DateTime); }
                case DataType.DataType_Decimal: { return typeof(decimal); }
                default: { return typeof(String); }
            }
        }

        /// <summary>
        /// Closes the connection before disposing it. The null checks allow Dispose to run after a
        /// failed Init.
        /// </summary>
        public void Dispose()
        {
            if (_select != null)
                _select.Dispose();
            if (_connection != null)
            {
                _connection.Close();
                _connection.Dispose();
            }
        }

        #region [Geometry]
        Coordinate ConvertFdoPosition(IDirectPosition p)
        {
            // Always builds a coordinate with Z, taking whatever Z value the FDO position reports.
            return new CoordinateZ(p.X, p.Y, p.Z);
        }

        Coordinate[] ConvertFdoPositions(DirectPositionCollection directPositionCollection)
        {
            // The array length matches the collection, so an empty collection gives an empty
            // coordinate array.
            var coordinates = new Coordinate[directPositionCollection.Count];

            for (int i = 0; i < coordinates.Length; i++)
            {
                var coord = new CoordinateZ(directPositionCollection[i].X, directPositionCollection[i].Y, directPositionCollection[i].Z);
                coordinates[i] = coord;
            }

            return coordinates;
        }


        /// <summary>
        /// Handles line strings, points, polygons, multi line strings and multi polygons. Any other
        /// kind returns null, and so does any exception during conversion, which makes Read skip
        /// the feature.
        /// </summary>
        IGeometry ConvertFdoGeometry(OSGeo.FDO.Geometry.IGeometry geom, FgfGeometryFactory fdoGeomFactory)
        {
            try
            {
                if (geom is OSGeo.FDO.Geometry.ILineString)
                {
                    var geomAsLineString = geom as OSGeo.FDO.Geometry.ILineString;
                    var coordinates = ConvertFdoPositions(geomAsLineString.Positions);
                    return new LineString(coordinates);
                }
                else if (geom is OSGeo.FDO.Geometry.IPoint)
                {
                    var geomAsPoint = geom as OSGeo.FDO.Geometry.IPoint;
                    var coordinate = ConvertFdoPosition(geomAsPoint.Position);
                    return new NetTopologySuite.Geometries.Point(coordinate);
                }
                else if (geom is OSGeo.FDO.Geometry.IPolygon)
                {
                    var geomAsPolygon = geom as OSGeo.FDO.Geometry.IPolygon;
                    return CreateGeometryFromPolygon(geomAsPolygon);
                }
                else if (geom is OSGeo.FDO.Geometry.IMultiLineString)
                {
                    var geomAsMultiLineString = geom as OSGeo.FDO.Geometry.IMultiLineString;
                    var lineStrings = new List<ILineString>();
                    for (int i = 0; i < geomAsMultiLineString.Count; i++)
                    {
                        // Each member line keeps its own coordinates; the lines are not merged.
                        lineStrings.Add(new LineString(ConvertFdoPositions(geomAsMultiLineString[i].Positions)));
                    }
                    return new MultiLineString(lineStrings.ToArray());
                }
                else if (geom is OSGeo.FDO.Geometry.IMultiPolygon)
                {
                    var geomAsMultiPolygon = geom as OSGeo.FDO.Geometry.IMultiPolygon;
                    var polygons = new List<IPolygon>();

                    for (int i = 0; i != geomAsMultiPolygon.Count; ++i)
                    {
                        polygons.Add(CreateGeometryFromPolygon(geomAsMultiPolygon[i]));
                    }
                    return new MultiPolygon(polygons.ToArray());
                }

                return null;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Builds the outer ring, then each interior ring in order. If a ring constructor throws,
        /// the caller's catch turns the whole geometry into null.
        /// </summary>
        Polygon CreateGeometryFromPolygon(OSGeo.FDO.Geometry.IPolygon polygon)
        {
            var exteriorCoords = ConvertFdoPositions(polygon.ExteriorRing.Positions);
            var exteriorRing = new LinearRing(exteriorCoords);
            // Sized from InteriorRingCount, so a polygon without holes gets an empty array.
            var interiorRings = new LinearRing[polygon.InteriorRingCount];
            for (int i = 0; i < polygon.InteriorRingCount; ++i)
            {
                interiorRings[i] = new LinearRing(ConvertFdoPositions(polygon.GetInteriorRing(i).Positions));
            }
            return new Polygon(exteriorRing, interiorRings);
        }
        #endregion
    }
}
