/*
 * A template cell whose value comes from a per-feature formatter; Expand writes the formatter's
 * result into the supplied Excel cell and ignores the attribute-name list and the expand option.
 */
namespace Core.Layers.IO.Writers
{
    using Core.Layers.IO.Writers.Excel;
    using NetTopologySuite.Features;
    using OfficeOpenXml;
    using System.Collections.Generic;

    /// <summary>
    /// A single cell instances of an excel template.
    /// </summary>
    internal class ExcelTemplateCell : ExcelTemplateCellBase
    {
        public ExcelTemplateCell(
            int row, int column, ICellValueFormatter valueFormatter)
            : base(row, column)
        {
            _valueFormatter = valueFormatter;
        }


        /// <summary>
        /// Wraps a fixed string in a formatter that returns it for every feature.
        /// </summary>
        public ExcelTemplateCell(int rowIndex, int columnIndex, string value)
            : this(rowIndex, columnIndex, f => value)
        {
        }


        internal override void Expand(
            Feature feature,
            List<string> attributeNames,
            ExcelRange cell,
            ExpandOptions options)
        {
            cell.Value = _valueFormatter(feature);
        }


        private readonly ICellValueFormatter _valueFormatter;
    }
}
