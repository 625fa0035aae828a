/*
 * Holds the string keys used to look up layer IO settings: connection, provider, feature class,
 * schema, SRID, recording directory, local grid, one-file-per-feature output and Excel template
 * export.
 */
using System;

namespace Core.Layers.Interfaces.IO
{
    public static class Constants
    {
        /// <summary>
        /// The fields are public static and neither readonly nor const, so any code can reassign a
        /// key at run time and every later lookup then uses the new string.
        /// </summary>
        public static string ConnectionString = "url";
        public static string PROVIDER = "provider";
        public static string FEATURE_CLASS_NAME = "featureClassName";
        public static string SCHEMA = "Default";
        public static string SRID = "SRID";
        public static String RecordingDirectory = "RecordingDirectory";

        /// <summary>
        /// Eight local-grid keys follow: a flag key, X, Y and Z keys for a reference point and for
        /// a local point, and a units-in-meters key.
        /// </summary>
        public static String IS_LOCAL_GRID = "IS_LOCAL_GRID";
        public static String GRID_REFERENCE_X = "GRID_REFERENCE_X";
        public static String GRID_REFERENCE_Y = "GRID_REFERENCE_Y";
        public static String GRID_REFERENCE_Z = "GRID_REFERENCE_Z";
        public static String GRID_LOCAL_X = "GRID_LOCAL_X";
        public static String GRID_LOCAL_Y = "GRID_LOCAL_Y";
        public static String GRID_LOCAL_Z = "GRID_LOCAL_Z";
        public static String GRID_UNITS_IN_METERS = "GRID_UNITS_IN_METERS";

        public static string OneFilePerFeatureOption = "OneFilePerFeature";

        public static string OneFilePerFeatureOutputFilenameTemplate = "OutputFilenameTemplate";

        /// <summary>
        /// Keys of the Excel template export: the template workbook, the first data row and
        /// column, whether each attribute row is a layer ("True"), and first column headers.
        /// </summary>
        public static string ExcelExportTemplateContent = "ExcelExportTemplateContent";
        public static string ExcelExportDataFirstRow = "ExcelExportDataFirstRow";
        public static string ExcelExportDataFirstColumn = "ExcelExportDataFirstColumn";
        public static string RowsAreLayers = "RowsAreLayers";
        public static string ExcelFirstColumnHeaderValues = "ExcelFirstColumnHeaderValues";
    }
}
