/*
 * Writes NetTopologySuite features as ESRI shapefiles, each with a .prj file holding the
 * projection's Definition text. There are two static entry points. WriteWithSchema takes attribute
 * names and types from the caller, cuts each name to a column name of at most 10 characters, and
 * derives the dBASE header from a template feature of typed placeholder values. Write first evens
 * out the features' attributes with ExtendFields, then derives the header from the first feature.
 * Both group the features by geometry type: a single group goes to the given path, and several
 * groups each get their own file set inside a directory named after the path's base name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;

namespace Core.Utils.Gis
{
    public class ShapeWriter
    {
        /// <summary>
        /// Well-known text for geographic WGS 84 coordinates in degrees, with longitude as the
        /// first axis.
        /// </summary>
        public const string WGS84_PROJECTION =
            @"GEOGCS[""WGS 84"",   DATUM[""WGS_1984"",     SPHEROID[""WGS 84"", 6378137.0, 298.257223563, AUTHORITY[""EPSG"",""7030""]],     AUTHORITY[""EPSG"",""6326""]],   PRIMEM[""Greenwich"", 0.0, AUTHORITY[""EPSG"",""8901""]],   UNIT[""degree"", 0.017453292519943295],   AXIS[""Lon"", EAST],   AXIS[""Lat"", NORTH],   AUTHORITY[""EPSG"",""4326""]]";


        /// <summary>
        /// Well-known text for a Double Stereographic projection on the Bessel 1841 ellipsoid, in
        /// metres.
        /// </summary>
        public const string RD_PROJECTION =
            @"PROJCS[""RD_New"",GEOGCS[""GCS_Amersfoort"",DATUM[""D_Amersfoort"",SPHEROID[""Bessel_1841"",6377397.155,299.1528128]],PRIMEM[""Greenwich"",0.0],UNIT[""Degree"",0.0174532925199433]],PROJECTION[""Double_Stereographic""],PARAMETER[""False_Easting"",155000.0],PARAMETER[""False_Northing"",463000.0],PARAMETER[""Central_Meridian"",5.38763888888889],PARAMETER[""Scale_Factor"",0.9999079],PARAMETER[""Latitude_Of_Origin"",52.15616055555555],UNIT[""Meter"",1.0]]";

        /// <summary>
        /// When set, each geometry type is written as "&lt;dir&gt;/&lt;dirname&gt;_&lt;type&gt;";
        /// when null, _path minus its extension is the base name.
        /// </summary>
        DirectoryInfo _directory;
        string _path;

        public ShapeWriter()
        {

        }

        /// <summary>
        /// Creates the directory if it is missing, so the .prj and shapefile writes inside it have
        /// a folder to land in.
        /// </summary>
        public ShapeWriter(DirectoryInfo di)
            : this ()
        {
            _directory = di;
            if(!_directory.Exists)
            {
                _directory.Create();
            }
        }

        public ShapeWriter(string path)
            : this()
        {
            _path = path;
        }

        /// <summary>
        /// Links a caller's attribute name to its shortened column name; Index keeps the caller's
        /// column order for the header.
        /// </summary>
        private class ShapeAttributeDef
        {
            public ShapeAttributeDef(int index, Type type, string schemaName, string shapeName)
            {
                Index = index;
                Type = type;
                SchemaName = schemaName;
                ShapeName = shapeName;
            }

            public int Index { get; set; }
            public Type Type { get; set; }
            public string SchemaName { get; set; }
            public string ShapeName { get; set; }
        }

        /// <summary>
        /// The order of schema entries fixes the column order, and a duplicate key makes
        /// Dictionary.Add throw. Names longer than 10 characters are cut, and clashes get a counter
        /// written over their last characters. For example, "temperature" becomes "temperatur".
        /// "temperature_max" also gives "temperatur", then "temperatu1". A third such name tries
        /// "temperatu1", which is taken, then "temperatu2".
        /// </summary>
        public static void WriteWithSchema(IEnumerable<Feature> features, string path, ProjectionInfo projection, List<KeyValuePair<string, Type>> schema)
        {
            var fixedSchema = new Dictionary<string, ShapeAttributeDef>();
            foreach (var entry in schema)
            {
                var shapeName = entry.Key.Length > 10 ? entry.Key.Substring(0, 10) : entry.Key;
                int i = 1;
                while (fixedSchema.Values.Any(x => x.ShapeName.Equals(shapeName)))
                {
                    var digit = i.ToString();
                    shapeName = shapeName.Substring(0, shapeName.Length - digit.Count()) + digit;
                    i++;
                }

                fixedSchema.Add(entry.Key, new ShapeAttributeDef(fixedSchema.Count, entry.Value, entry.Key, shapeName));
            }


            // Guarantees at least one column; WriteShape later fills this column with null for
            // every feature.
            if (fixedSchema.Count == 0)
            {
                fixedSchema.Add("empty", new ShapeAttributeDef(0, typeof(short), "empty", "empty"));
            }

            //write multiple shapefiles
            var geometryTypes = features.GroupBy(x => x.Geometry.GeometryType).ToList();
            // Grouping is by the GeometryType string, and a shapefile holds a single shape type.
            // With no features there are no groups, so no files are written at all.
            if (geometryTypes.Count > 1)
            {
                // Path without its extension, used as a directory: "out/roads.shp" leads to files
                // such as "out/roads/roads_Point".
                var basename = Path.Combine((Path.GetDirectoryName(path)), Path.GetFileNameWithoutExtension(path));
                foreach (var geometryType in geometryTypes)
                {
                    ShapeWriter sw = new ShapeWriter(new DirectoryInfo(basename));
                    sw.Write(geometryType.Key, geometryType.ToList(), projection, fixedSchema);
                }
            }
            //one shapefile
            else if (geometryTypes.Count == 1)
            {
                ShapeWriter sw = new ShapeWriter(path);
                sw.Write(geometryTypes[0].Key, geometryTypes[0].ToList(), projection, fixedSchema);
            }
        }

        /// <summary>
        /// The .prj file is written before the shape data, so it exists even when WriteShape
        /// returns early.
        /// </summary>
        void Write(string geometryType, List<Feature> features, ProjectionInfo projection, Dictionary<string, ShapeAttributeDef> schema)
        {
            string basename = _directory != null ?
                Path.Combine(_directory.FullName, _directory.Name + "_" + geometryType) :
                Path.Combine((Path.GetDirectoryName(_path)), Path.GetFileNameWithoutExtension(_path));


            var template = TemplateFeature(features, schema);


            WriteProjection(new FileInfo(basename + ".prj"), projection);

            WriteShape(basename, template, features, schema);
        }

        /// <summary>
        /// Only the runtime type of each placeholder matters, because GetHeader picks column types
        /// from value types. This keeps the header independent of the real data, which may hold
        /// nulls. Decimal is mapped to a double column, and any unlisted type to a text column. The
        /// geometry of the first feature decides the shape type.
        /// </summary>
        Feature TemplateFeature(List<Feature> features, Dictionary<string, ShapeAttributeDef> schema)
        {
            Feature result = new Feature();

            result.Geometry = features.First().Geometry;

            var attributes = new AttributesTable();
            result.Attributes = attributes;

            foreach (var entry in schema)
            {
                var type = entry.Value.Type;
                var key = entry.Value.ShapeName;
                if (type == typeof(double))
                {
                    attributes.AddAttribute(key, double.MaxValue);
                }
                else if (type == typeof(decimal))
                {
                    attributes.AddAttribute(key, double.MaxValue);
                }
                else if (type == typeof(float))
                {
                    attributes.AddAttribute(key, float.MaxValue);
                }
                else if (type == typeof(short))
                {
                    attributes.AddAttribute(key, short.MaxValue);
                }
                else if (type == typeof(ushort))
                {
                    attributes.AddAttribute(key, ushort.MaxValue);
                }
                else if (type == typeof(int))
                {
                    attributes.AddAttribute(key, int.MaxValue);
                }
                else if (type == typeof(uint))
                {
                    attributes.AddAttribute(key, uint.MaxValue);
                }
                else if (type == typeof(long))
                {
                    attributes.AddAttribute(key, long.MaxValue);
                }
                else if (type == typeof(string))
                {
                    attributes.AddAttribute(key, "string");
                }
                else if (type == typeof(bool))
                {
                    attributes.AddAttribute(key, true);
                }
                else if (type == typeof(DateTime))
                {
                    attributes.AddAttribute(key, DateTime.Now);
                }
                else
                {
                    attributes.AddAttribute(key, "string");
                }
            }


            return result;
        }

        /// <summary>
        /// An empty list writes no shapefile, although the .prj already exists.
        /// </summary>
        void WriteShape(string basename, Feature template, List<Feature> features, Dictionary<string, ShapeAttributeDef> schema)
        {
            if (!features.Any())
            {
                return;
            }


            // Renaming is needed only when some column name differs from its schema name. In that
            // case each feature is copied with just the schema attributes under their column
            // names. Otherwise the caller's own Feature objects are used and changed in the next
            // loop.
            bool schemaMapped = schema.Where(x => !x.Value.ShapeName.Equals(x.Value.SchemaName)).Any();
            List<Feature> mappedFeatures;
            if (schemaMapped)
            {
                mappedFeatures = new List<Feature>();
                foreach (var entry in features)
                {
                    var mappedFeature = new Feature();
                    mappedFeature.Geometry = entry.Geometry;
                    mappedFeature.Attributes = new AttributesTable();
                    var names = entry.Attributes.GetNames();
                    foreach (var name in names)
                    {
                        if (schema.ContainsKey(name))
                        {
                            mappedFeature.Attributes.AddAttribute(schema[name].ShapeName, entry.Attributes[name]);
                        }
                    }
                    mappedFeatures.Add(mappedFeature);
                }
            }
            else
            {
                mappedFeatures = features;
            }

            // Each feature gets a value, null if absent, for every schema column, so each record
            // matches the header.
            foreach (var entry in mappedFeatures)
            {
                var names = entry.Attributes.GetNames();
                foreach (var schemaEntry in schema)
                {
                    if (!names.Contains(schemaEntry.Value.ShapeName))
                    {
                        entry.Attributes.AddAttribute(schemaEntry.Value.ShapeName, null);
                    }
                }
            }

            var header = GetHeader(template);


            // Reorders the template's fields by Index so the columns follow the caller's schema.
            // Every column name was added to the template, so First finds a match.
            var orderedHeaders = new List<DbfField>();
            foreach (var entry in schema.Values.OrderBy(x => x.Index))
            {
                var field = header.Where(x => x.Name.Equals(entry.ShapeName)).First();
                orderedHeaders.Add(field);
            }


            // The shape type comes from the template's geometry; every feature in this call shares
            // one GeometryType.
            using (var writer = Shapefile.OpenWrite(basename, new ShapefileWriterOptions(Shapefile.GetShapeType(template.Geometry), orderedHeaders.ToArray())))
            {
                writer.Write(mappedFeatures);
            }

        }


        /// <summary>
        /// Unlike WriteWithSchema, the columns come from the data itself: the union of all
        /// attribute names minus the skipped ones.
        /// </summary>
        public static void Write(IEnumerable<Feature> features, string path, ProjectionInfo projection, List<string> featureNamesToSkip)
        {

            var extendedFeatures = ExtendFields(features, featureNamesToSkip);

            //write multiple shapefiles
            var geometryTypes = extendedFeatures.GroupBy(x => x.Geometry.GeometryType).ToList();
            if (geometryTypes.Count > 1)
            {
                var basename = Path.Combine((Path.GetDirectoryName(path)), Path.GetFileNameWithoutExtension(path));
                foreach (var geometryType in geometryTypes)
                {
                    ShapeWriter sw = new ShapeWriter(new DirectoryInfo(basename));
                    sw.Write(geometryType.Key, geometryType.ToList(), projection);
                }
            }
            //one shapefile
            else if (geometryTypes.Count == 1)
            {
                ShapeWriter sw = new ShapeWriter(path);
                sw.Write(geometryTypes[0].Key, geometryTypes[0].ToList(), projection);
            }
        }


        /// <summary>
        /// Returns new Feature objects that share the original geometries, so the caller's
        /// attribute tables are left untouched. A null skip list counts as empty. Each feature is
        /// given every collected name in the same set order, with "" for names it lacks. The
        /// attribute-order check in WriteShape depends on this.
        /// </summary>
        public static List<Feature> ExtendFields(IEnumerable<Feature> features, List<string> featureNamesToSkip)
        {
            if (featureNamesToSkip == null) featureNamesToSkip = new List<string>();
            var attributeNames = new HashSet<string>();
            foreach (var feature in features)
            {
                var names = feature.Attributes.GetNames();
                foreach (var name in names)
                {
                    if (!featureNamesToSkip.Contains(name))
                    {
                        attributeNames.Add(name);
                    }
                }
            }

            var result = new List<Feature>();
            foreach (var feature in features)
            {
                var attributes = new AttributesTable();
                foreach (var attributeName in attributeNames)
                {
                    var names = feature.Attributes.GetNames();
                    if (names.Contains(attributeName))
                    {
                        attributes.AddAttribute(attributeName, feature.Attributes[attributeName]);
                    }
                    else
                    {
                        attributes.AddAttribute(attributeName, "");
                    }
                }
                var newFeature = new Feature();
                newFeature.Attributes = attributes;
                newFeature.Geometry = feature.Geometry;
                result.Add(newFeature);
            }


            return result;
        }

        /// <summary>
        /// True only when the attribute names equal ANNOTATION_ATTRIBS exactly, in both count and
        /// order.
        /// </summary>
        public static bool IsAnnotation(Feature f)
        {
            string[] attrib = f.Attributes.GetNames();
            if (attrib.Count() != ANNOTATION_ATTRIBS.Count())
            {
                return false;
            }

            for (int i = 0; i != ANNOTATION_ATTRIBS.Count(); i++)
            {
                if (attrib[i] != ANNOTATION_ATTRIBS[i])
                {
                    return false;
                }
            }

            return true;
        }

        void Write(string geometryType, List<Feature> features, ProjectionInfo projection)
        {
            string basename = _directory != null ?
                            Path.Combine(_directory.FullName, _directory.Name + "_" + geometryType) :
                            Path.Combine((Path.GetDirectoryName(_path)), Path.GetFileNameWithoutExtension(_path));

            WriteProjection(new FileInfo(basename + ".prj"), projection);

            WriteShape(basename, features);
        }

        /// <summary>
        /// The exact, ordered name set that IsAnnotation compares against.
        /// </summary>
        private static string[] ANNOTATION_ATTRIBS = new [] { "attachments", "title", "icon", "text", "stamp", "directory", "gpsinfo" };
        /// <summary>
        /// Types that SupportedFeature keeps as they are; any other type, including decimal,
        /// becomes a string.
        /// </summary>
        private static readonly List<Type> DBF_SUPPORTED_TYPES = new List<Type> 
        {
            typeof(double), typeof(float), typeof(short), typeof(ushort), typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(string), typeof(bool), typeof(DateTime)
        };

        /// <summary>
        /// All features must list their attribute names in the order of the first feature's names.
        /// On a mismatch a message box is shown and nothing is written, though the .prj file
        /// remains.
        /// </summary>
        void WriteShape(string basename, List<Feature> features)
        {
            if(!features.Any())
            {
                return;
            }

            string[] lastSet = features.First().Attributes.GetNames();

            foreach (var feature in features)
            {
                var names = feature.Attributes.GetNames();
                for (int i = 0; i != names.Count(); i++)
                {
                    if (i >= lastSet.Length || lastSet[i] != names[i])
                    {
                        MessageBox.Show("Multiple Attribute tables present in current Layer, abort export.");
                        return;
                    }
                }
            }

            // The Any check guards Max, which throws on an empty sequence. Renaming happens only
            // if some name of the first feature exceeds 10 characters. The map from the first
            // feature is then applied by position to every feature, which relies on the order
            // check above.
            if (lastSet.Any())
            {
                var maxLength = features.First().Attributes.GetNames().Max(x => x.Length);

                if (maxLength > 10)
                {
                    var names = AttributeNameMap(features.First());

                    foreach (var f in features)
                    {
                        var atr = f.Attributes;
                        var newAtr = new AttributesTable();

                        var availableNames = atr.GetNames();
                        var values = atr.GetValues();
                        for (int i = 0; i != availableNames.Count(); i++)
                        {
                            newAtr.AddAttribute(names[i], values[i]);
                        }
                        f.Attributes = newAtr;
                    }
                }
            }
            // Only the header and shape type come from the converted copy of the first feature;
            // the features passed to the writer keep their own values.
            Feature f0 = SupportedFeature(features[0]);
            using (var writer = Shapefile.OpenWrite(basename, new ShapefileWriterOptions(Shapefile.GetShapeType(f0.Geometry), GetHeader(f0))))
            {
                writer.Write(features);
            }
        }

        /// <summary>
        /// One dBASE column per attribute of the feature, typed after its value; a null value
        /// gives a text column.
        /// </summary>
        static DbfField[] GetHeader(Feature feature)
        {
            // The first feature's values alone decide every column type in this path.
            return feature.Attributes.GetNames()
                .Select(name => DbfField.Create(name, feature.Attributes[name]?.GetType() ?? typeof(string)))
                .ToArray();
        }


        /// <summary>
        /// Returns the shortened names at the same indexes as the originals. A repeated
        /// 10-character prefix gets a counter over its tail: "description_a", "description_b" and
        /// "description_c" become "descriptio", "descripti1" and "descripti2".
        /// </summary>
        string[] AttributeNameMap(Feature feature)
        {
            var names = feature.Attributes.GetNames();

            var result = feature.Attributes.GetNames();

            var nameCount = new Dictionary<string, int>();

            for (int i = 0; i != names.Count(); i++)
            {
                var shortened = names[i].Length <= 10 ? names[i] : names[i].Substring(0, 10);

                if (nameCount.ContainsKey(shortened))
                {
                    nameCount[shortened]++;
                    var strNumber = nameCount[shortened].ToString(CultureInfo.InvariantCulture);
                    shortened = shortened.Remove(shortened.Length - strNumber.Length, strNumber.Length) + strNumber;
                }
                else
                {
                    nameCount.Add(shortened, 0);
                }

                result[i] = shortened;
            }


            return result;
        }

        /// <summary>
        /// Builds a copy whose names are cut to 10 characters and whose values of unsupported types
        /// are formatted as invariant-culture strings. For example, decimal 1.5 becomes "1.5", and
        /// a null value formats as "".
        /// </summary>
        Feature SupportedFeature(Feature featureIn)
        {
            AttributesTable atr = new AttributesTable();

            var atb = featureIn.Attributes;

            string[] names = atb.GetNames();
            object[] values = atb.GetValues();

            for (int i = 0; i != atb.Count; i++)
            {
                Type t;
                if (!GetType(names[i], atb, out t))
                {
                    t = typeof(object);
                }

                var name = names[i].Length <= 10 ? names[i] : names[i].Substring(0, 10);
                var value = values[i];
                if (DBF_SUPPORTED_TYPES.Contains(t))
                {
                    atr.AddAttribute(name, value);
                }
                else
                {
                    value = string.Format( CultureInfo.InvariantCulture, "{0}", value);

                    atr.AddAttribute(name, value.ToString());
                }
            }

            return new Feature() { Geometry = featureIn.Geometry, Attributes = atr };
        }

        /// <summary>
        /// Asks the attribute table for the type of the named attribute, and treats a
        /// NullReferenceException from that lookup as not found. When not found, the method returns
        /// false and leaves typeof(object). A table with no attributes is never queried.
        /// </summary>
        public bool GetType(string typeName, IAttributesTable attribs, out Type type)
        {
            type = typeof(object);

            bool found = false;
            for (int i = 0; i != attribs.Count; i++)
            {
                try
                {
                    type = attribs.GetType(typeName);
                }
                catch (NullReferenceException)
                {
                    continue;
                }

                found = true;
                break;
            }

            return found;
        }

        /// <summary>
        /// File.WriteAllText replaces any existing .prj file at that path.
        /// </summary>
        public void WriteProjection(FileInfo di, ProjectionInfo projection)
        {
            File.WriteAllText(di.FullName, projection.Definition);
        }
    }
}
