/*
 * Builds an Excel writer that fills a template workbook with feature data. Create opens the
 * template file named in the options, reads the data start row and column, wraps the attribute
 * definitions in a LayerAndAttributeCollection, and nests that in a template map, a range and a
 * template before handing it to ExcelTemplateStreamWriter. The name of the workbook's first
 * worksheet is taken as the template sheet. A file-name cell is added to the range only when
 * first-column header values are supplied.
 */
namespace Core.Layers.IO.Writers
{
    using System.Collections.Generic;
    using System.IO;
    using Core.Layers.Interfaces;
    using Core.Layers.Interfaces.IO;
    using Core.Layers.IO.Writers.Excel;
    using NetTopologySuite.Features;
    using OfficeOpenXml;

    class ExcelFeatureWriterFactory : IFeatureWriterFactory
    {
        /// <summary>
        /// WriterProvider compares this value with the PROVIDER option to pick this factory.
        /// </summary>
        public string Name
        {
            get
            {
                return StaticNames.ExcelTemplateStreamWriterName;
            }
        }

        public IFeatureWriter Create(ILayerIOSettings settings)
        {
            var templatePath = settings.Options[Interfaces.IO.Constants.ExcelExportTemplateContent];

            var package = new ExcelPackage(new FileInfo(templatePath));

            var workbook = package.Workbook;

            var templateSheetName = workbook.Worksheets[0].Name;

            // Both positions are parsed with int.Parse, so a non-numeric option throws
            // FormatException.
            var dataFirstRow = int.Parse(
                settings.Options[Interfaces.IO.Constants.ExcelExportDataFirstRow]);

            var dataFirstColumn = int.Parse(
                settings.Options[Interfaces.IO.Constants.ExcelExportDataFirstColumn]);

            // Rows default to separate layers; when the option exists, only the exact string
            // "True" keeps that, so "true" or "1" turns it off.
            bool attributeRowsAreSeperateLayers = true;
            if (settings.Options.ContainsKey(Interfaces.IO.Constants.RowsAreLayers))
            {
                attributeRowsAreSeperateLayers = settings.Options[Interfaces.IO.Constants.RowsAreLayers] == "True";
            }
            var firstColumnHeaderValues = new Dictionary<int, string>();

            if (settings.Options.ContainsKey(
                Interfaces.IO.Constants.ExcelFirstColumnHeaderValues))
            {
                firstColumnHeaderValues = (Dictionary<int, string>)settings.Options[Interfaces.IO.Constants.ExcelFirstColumnHeaderValues].Clone();
            }

            var layerAndAttributeCollection =
                new LayerAndAttributeCollection(
                    "GIS Data",
                    75,
                    settings.AtrributeDefinitions,
                    attributeRowsAreSeperateLayers,
                    firstColumnHeaderValues);

            var excelTemplateMap = new ExcelTemplateMap(
                layerAndAttributeCollection,
                templateSheetName,
                dataFirstRow,
                dataFirstColumn);

            var excelTemplateRange = new ExcelTemplateRange(
                excelTemplateMap);

            if (settings.Options.ContainsKey(
                Interfaces.IO.Constants.ExcelFirstColumnHeaderValues))
            {
                // Row 2 at the data start column receives the output file name without its folder:
                // "C:\out\report.xlsx" and "exports/report.xlsx" both give "report.xlsx".
                // Backslashes are checked first, so a path containing one is cut only at its last
                // backslash. The feature argument is not used, so every feature gets the same
                // value.
                excelTemplateRange.Add(new ExcelTemplateCell(2, dataFirstColumn,
                                               f =>
                                               {
                                                   var output = settings.Filename;
                                                   if (output.Contains("\\"))
                                                   {
                                                       output =
                                                           output.Substring(
                                                               output.LastIndexOf(
                                                                   "\\") + 1);
                                                   }
                                                   else if (output.Contains(
                                                       "/"))
                                                   {
                                                       output =
                                                           output.Substring(
                                                               output.LastIndexOf(
                                                                   "/") + 1);
                                                   }

                                                   return output;
                                               }));
            }

            var templateFile = workbook;

            var excelTemplate = new ExcelTemplate(
                excelTemplateRange,
                templateFile);

            return new ExcelTemplateStreamWriter(excelTemplate);
        }
    }
}
