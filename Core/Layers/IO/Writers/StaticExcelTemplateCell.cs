/*
 * A template cell tied only to a column; it writes the same fixed value for every feature and
 * ignores the feature, the attribute list and the expand option.
 */
using Core.Layers.IO.Writers.Excel;
using NetTopologySuite.Features;
using OfficeOpenXml;
using System.Collections.Generic;

namespace Core.Layers.IO.Writers
{
    internal class StaticExcelTemplateCell : ExcelTemplateCellBase
    {
        private readonly object _value;

        internal StaticExcelTemplateCell(
            int column, object value)
            : base(column)
        {
            _value = value;
        }

        internal override void Expand(
            Feature feature,
            List<string> attributeNames,
            ExcelRange cell,
            ExpandOptions options)
        {
            cell.Value = _value;
        }
    }
}
