/*
 * Base for template cells. Column is the 1-based worksheet column. The four-argument Expand writes
 * whatever the two-argument overload returns, which is null unless overridden, so subclasses
 * override one or the other. The second pass does nothing by default.
 */
using System.Collections.Generic;
using NetTopologySuite.Features;
using OfficeOpenXml;
using Core.Layers.IO.Writers.Excel;

namespace Core.Layers.IO.Writers
{
    internal abstract class ExcelTemplateCellBase
    {
        public int Column { get; private set; }

        public virtual ExcelTemplateRow Row { get; set; }

        protected ExcelTemplateCellBase(int column)
        {
            Column = column;
        }

        internal virtual void Expand(Feature feature, List<string> attributeNames, ExcelRange cell, ExpandOptions options)
        {
            cell.Value = Expand(feature, attributeNames);
        }

        internal virtual object Expand(Feature feature, List<string> attributeNames)
        {
            return null;
        }

        internal virtual void ExpandSecondPass(Feature feature, List<string> attributeNames, ExcelRange excelRange, ExpandOptions options)
        {
        }
    }
}
