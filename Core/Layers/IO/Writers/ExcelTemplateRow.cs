/*
 * Turns one worksheet row that contains template cells into one row per feature. FromRow scans the
 * row, keeps every cell whose text parses as a template, and fills the other columns with static
 * cells that hold the current values. The constructor then links each cell to the row, which is
 * when option-only cells set the sort keys. Expand duplicates the template row for each feature,
 * deletes the original and fills the copies. ExpandSecondPass reruns the cells on rows that are
 * already expanded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Features;
using OfficeOpenXml;
using Core.Layers.IO.Writers.Excel;

namespace Core.Layers.IO.Writers
{
    internal class ExcelTemplateRow
    {
        private readonly List<ExcelTemplateCellBase> _templateCells;
        private string _orderBy;
        private string _thenBy;

        private ExcelTemplateRow(List<ExcelTemplateCellBase> cells)
        {
            _templateCells = cells;
            foreach (var cell in cells)
            {
                cell.Row = this;
            }
        }

        internal int Expand(ExcelWorksheet sheet, int row, List<Feature> features, ExpandOptions options)
        {
            var filteredFeatures = FilterFeatures(features);

            // All copies go below the template row before it is deleted, so afterwards they start
            // at the template's own index: a template at row 3 with 4 features ends up as rows 3
            // to 6.
            sheet.InsertRow(row + 1, filteredFeatures.Count);

            for (var i = 0; i < filteredFeatures.Count; i++)
            {
                // Row settings such as height and style are copied separately from cell contents;
                // Copy carries the template text into each new row.
                CopyRowProperties(sheet.Row(row), sheet.Row(row + 1 + i));
                sheet.Cells[row, 1, row, sheet.Dimension.End.Column].Copy(sheet.Cells[i + row + 1, 1, i + row + 1, sheet.Dimension.End.Column]);
            }

            sheet.DeleteRow(row, 1);

            ExpandCellValues(sheet, row, options, filteredFeatures, false);

            // With no features no rows are inserted, the template row is still deleted, and 0 is
            // returned.
            return filteredFeatures.Count;
        }

        private void ExpandCellValues(ExcelWorksheet sheet, int row, ExpandOptions options, List<Feature> filteredFeatures, bool secondPass)
        {
            var currentRow = row;
            foreach (var feature in filteredFeatures)
            {
                // Features without attributes get an empty name list, so no attribute cell finds a
                // value for them.
                var attributeNames = feature.Attributes != null ? feature.Attributes.GetNames().ToList() : new List<string>();
                foreach (var templateCell in _templateCells)
                {
                    if (!secondPass)
                    {
                        // Each template cell writes into its own column on the feature's row, one
                        // row per feature in the ordered list.
                        templateCell.Expand(feature, attributeNames, sheet.Cells[currentRow, templateCell.Column], options);
                    }
                    else
                    {
                        templateCell.ExpandSecondPass(feature, attributeNames, sheet.Cells[currentRow, templateCell.Column], options);
                    }
                }
                currentRow++;
            }
        }
        private void CopyRowProperties(ExcelRow sourceRow, ExcelRow destinationRow)
        {
            destinationRow.Height = sourceRow.Height;
            destinationRow.Collapsed = sourceRow.Collapsed;
            destinationRow.CustomHeight = sourceRow.CustomHeight;
            destinationRow.Hidden = sourceRow.Hidden;
            destinationRow.OutlineLevel = sourceRow.OutlineLevel;
            destinationRow.PageBreak = sourceRow.PageBreak;
            destinationRow.Phonetic = sourceRow.Phonetic;
            destinationRow.StyleID = sourceRow.StyleID;
            destinationRow.StyleName = sourceRow.StyleName;
        }

        private List<Feature> FilterFeatures(List<Feature> features)
        {
            // Only orders the features and never drops any; without orderby the input order is
            // kept and thenby is ignored.
            var query = features.AsEnumerable();

            if (!string.IsNullOrEmpty(_orderBy))
            {
                // Keys compare as strings, so "10" sorts before "9"; features missing the
                // attribute get null and come first.
                var orderedQuery = query.OrderBy(x => GetFeatureAttribute(x, _orderBy));
                if (!string.IsNullOrEmpty(_thenBy))
                {
                    query = orderedQuery.ThenBy(x => GetFeatureAttribute(x, _thenBy));
                }
                else
                {
                    query = orderedQuery;
                }
            }
            return query.ToList();
        }

        private string GetFeatureAttribute(Feature feature, string key)
        {
            if (feature.Attributes == null) return null;

            var attribute = feature.Attributes.GetNames().FirstOrDefault(x => x.Equals(key, StringComparison.OrdinalIgnoreCase));
            var value = attribute != null ? feature.Attributes[attribute] : null;

            return value == null ? null : value.ToString();
        }

        internal static ExcelTemplateRow FromRow(ExcelWorksheet sheet, int row)
        {
            var cells = new List<ExcelTemplateCellBase>();

            for (var column = 1; column <= sheet.Dimension.End.Column; column++)
            {
                var templateCell = GetTemplateCell(sheet.Cells[row, column]);
                if (templateCell != null)
                {
                    cells.Add(templateCell);
                }
            }

            if (cells.Count > 0)
            {
                AddStaticTemplateCells(sheet, row, cells);
            }
            // A row with no template cell returns null and is left as it is.
            return cells.Count > 0 ? new ExcelTemplateRow(cells) : null;
        }

        internal void ExpandSecondPass(ExcelWorksheet sheet, int row, List<Feature> features, ExpandOptions options)
        {
            var filteredFeatures = FilterFeatures(features);

            ExpandCellValues(sheet, row, options, filteredFeatures, true);
        }

        private static void AddStaticTemplateCells(ExcelWorksheet sheet, int row, List<ExcelTemplateCellBase> cells)
        {
            for (var column = 1; column <= sheet.Dimension.End.Column; column++)
            {
                if (!cells.Any(x => x.Column == column))
                {
                    // For each column that holds no template, a static cell keeps the template
                    // row's value, whatever its type.
                    cells.Add(new StaticExcelTemplateCell(column, sheet.Cells[row, column].Value));
                }
            }
        }

        internal void ApplyOption(string option)
        {
            // Splits at the first "=" only, so "orderby=a=b" sets the key "a=b". Unknown keys and
            // text without "=" are ignored, and later options overwrite earlier ones.
            var parts = option.Split(new[] { '=' }, 2);

            if (parts.Length == 2)
            {
                if (parts[0].Equals("orderby", StringComparison.OrdinalIgnoreCase))
                {
                    _orderBy = parts[1];
                }
                else if (parts[0].Equals("thenby", StringComparison.OrdinalIgnoreCase))
                {
                    _thenBy = parts[1];
                }
            }
        }

        private static ExcelTemplateCellBase GetTemplateCell(ExcelRange cell)
        {
            // Only string values can be templates; numbers and dates always become static cells.
            var value = cell.Value as string;
            if (value != null)
            {
                var templateCell = ExcelTemplateCell.FromCellValue(value, cell.End.Column);
                return templateCell;
            }

            return null;
        }
    }
}
