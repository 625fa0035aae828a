/*
 * Buffers every feature passed to Write and, when disposed, renders them into a copy of an Excel
 * template that is saved as the output file. Each worksheet is scanned twice. The first pass
 * expands each template row into one row per feature. Once all rows are in place, the second pass
 * revisits rows whose cells still hold template text, such as snapshot pictures. Nothing is
 * written when no features were buffered.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using OfficeOpenXml;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using System.Text.RegularExpressions;

namespace Core.Layers.IO.Writers
{
    class ExcelWriter : BaseWriter, IFeatureWriter, IDisposable
    {
        private static readonly Regex _filenamePattern = new Regex("%(.*?)%", RegexOptions.Compiled);

        private readonly FileInfo _template;
        private readonly ILayerIOSettings _settings;
        private readonly FileInfo _outputFile;
        private readonly List<Feature> _features = new List<Feature>();
        private readonly Excel.ExpandOptions _options;

        public ExcelWriter(ILayerIOSettings settings) : base(settings)
        {
            var template = new FileInfo(settings.Options["Template"]);
            if (!template.Exists)
            {
                throw new System.InvalidOperationException("No template found");
            }

            if (!settings.Options.ContainsKey(Constants.ConnectionString))
                throw new System.InvalidOperationException("No output file specified");

            var cs = settings.Options[Constants.ConnectionString];
            // An output name without an extension gets ".xlsx": "report" becomes "report.xlsx",
            // while "report.xls" is kept as given.
            if (string.IsNullOrEmpty(Path.GetExtension(cs))) { cs += ".xlsx"; }

            _outputFile = new FileInfo(cs);
            _template = template;
            _settings = settings;
            _options = new Excel.ExpandOptions(settings.Options[Constants.RecordingDirectory]);
        }

        public void Write(IEnumerable<Feature> features)
        {
            _features.AddRange(features);
        }

        public void Dispose()
        {
            if (_template != null && _features.Any())
            {
                WriteFeatures();
            }
        }

        private void WriteFeatures()
        {
            // This ExcelPackage constructor starts from the template and targets the output file,
            // so Save writes the result there and leaves the template untouched.
            using (var package = new ExcelPackage(_outputFile, _template))
            {
                foreach (var sheet in package.Workbook.Worksheets)
                {
                    // A sheet with no used cells has a null Dimension and is skipped.
                    if (sheet.Dimension == null) continue;

                    for (var row = 1; row <= sheet.Dimension.End.Row; row++)
                    {
                        // Adding the count minus one skips the rows just filled: a template at row
                        // 3 with 4 features fills rows 3 to 6, row becomes 6, and the loop moves
                        // on to 7.
                        row += ExpandRow(sheet, row, _features, _options);
                    }

                    for (var row = 1; row <= sheet.Dimension.End.Row; row++)
                    {
                        ExpandSecondPass(sheet, row, _features, _options);
                    }
                }
                package.Save();
            }
        }

        private static int ExpandRow(ExcelWorksheet sheet, int row, List<Feature> features, Excel.ExpandOptions options)
        {
            var rowDefinition = ExcelTemplateRow.FromRow(sheet, row);
            if (rowDefinition != null)
            {
                return Math.Max(rowDefinition.Expand(sheet, row, features, options) - 1, 0);
            }
            return 0;
        }

        private static void ExpandSecondPass(ExcelWorksheet sheet, int row, List<Feature> features, Excel.ExpandOptions options)
        {
            var rowDefinition = ExcelTemplateRow.FromRow(sheet, row);
            if (rowDefinition != null)
            {
                rowDefinition.ExpandSecondPass(sheet, row, features, options);
            }
        }
    }
}
