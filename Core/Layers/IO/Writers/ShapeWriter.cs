/*
 * Collects features for an ESRI shapefile and writes them all at once on Dispose. Each Write
 * passes the batch through a SchemaReaderWriter built from the attribute definitions, which strips
 * unlisted attributes, and reads the same number back into an internal buffer. Dispose picks the
 * projection from the output format and hands the buffer, the path and the filtered schema to the
 * Gis shape writer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.Types.Exceptions;
using Core.Utils.Gis;
using System.Collections;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Writes the features to a ESRI Shape file
    /// </summary>
    public class ShapeWriter : BaseWriter, IFeatureWriter
    {
        public ShapeWriter(
            ILayerIOSettings settings,
            LayerDataProviderFormat format)
            : base(settings)
        {
            // The default constructor flags also drop special and geometry-typed attribute
            // definitions.
            _shemaReaderWriter = new SchemaReaderWriter(
                AtrributeDefinitions.ToList());
        }

        public void Write(IEnumerable<Feature> features)
        {
            lock (_lock)
            {
                // The sequence is enumerated twice, once by Count and once by the schema writer,
                // so a lazy source must yield the same items both times; reading exactly size
                // items leaves the shared queue empty between calls.
                var size = features.Count();
                _shemaReaderWriter.Write(features);
                var shapeSchemaFeatures = _shemaReaderWriter.Read(size);
                _features.AddRange(shapeSchemaFeatures);
            }
        }

        public void Dispose()
        {
            lock (_features)
            {
                // The flag means the file is written only once, even if Dispose runs again; later
                // calls only clear the buffer.
                if (!_isDisposed)
                {
                    _isDisposed = true;
                    ProjectionInfo epsgCode = null;
                    switch (Settings.OutputFormat)
                    {
                        case EPSG.WGS84:
                            epsgCode = new ProjectionInfo(
                                4326, "GEOGCS[\"WGS 84\",   DATUM[\"WGS_1984\",     SPHEROID[\"WGS 84\", 6378137.0, 298.257223563, AUTHORITY[\"EPSG\",\"7030\"]],     "
                                + "AUTHORITY[\"EPSG\",\"6326\"]],   PRIMEM[\"Greenwich\", 0.0, AUTHORITY[\"EPSG\",\"8901\"]],   UNIT[\"degree\", 0.017453292519943295],  "
                                + " AXIS[\"Lon\", EAST],   AXIS[\"Lat\", NORTH],   AUTHORITY[\"EPSG\",\"4326\"]]");
                            break;

                        case EPSG.RD:
                        // An unknown output projection is written with the EPSG 28992 definition,
                        // the same as RD.
                        case EPSG.UNKOWN:
                            epsgCode = new ProjectionInfo(
                                28992,
                                "PROJCS[\"RD_New\",GEOGCS[\"GCS_Amersfoort\",DATUM[\"D_Amersfoort\",SPHEROID[\"Bessel_1841\",6377397.155,299.1528128]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]," +
                                "PROJECTION[\"Double_Stereographic\"],PARAMETER[\"False_Easting\",155000.0],PARAMETER[\"False_Northing\",463000.0],PARAMETER[\"Central_Meridian\",5.38763888888889],PARAMETER[\"Scale_Factor\",0.9999079]," +
                                "PARAMETER[\"Latitude_Of_Origin\",52.15616055555555],UNIT[\"Meter\",1.0]]");
                            break;
                    }
                    // Output formats other than WGS84, RD and UNKOWN leave the projection null
                    // here.
                    Core.Utils.Gis.ShapeWriter.WriteWithSchema(_features, ConnectionString, epsgCode,
                        _shemaReaderWriter.AttributeDefinitions.ToList());
                }
                _features.Clear();
            }
        }

        private bool _isDisposed;
        private readonly SchemaReaderWriter _shemaReaderWriter;
        private readonly List<Feature> _features = new List<Feature>();
        private readonly object _lock = new object();
    }
}
