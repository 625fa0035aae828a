/*
 * Parses one template cell text such as "{Name}" or "{Done:checkbox}" and produces the cell's
 * value for a feature. FromCellValue returns SnapshotTemplateCell when the second part is
 * "snapshot", and this class otherwise. A cell with an empty attribute name, such as
 * "{:orderby=Date:thenby=Time}", carries row options instead. When the row is assigned, it passes
 * every part to ExcelTemplateRow.ApplyOption, and its own value is cleared on expansion.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using NetTopologySuite.Features;
using Core.Layers.IO.Writers.Excel;

namespace Core.Layers.IO.Writers
{
    internal class ExcelTemplateCell : ExcelTemplateCellBase
    {
        /// <summary>
        /// Matches anywhere in the text, so "Name: {Name}" is a template and the whole cell is
        /// replaced by the value.
        /// </summary>
        private static readonly Regex CellTemplatePattern = new Regex("{(.*)}", RegexOptions.Compiled);

        private string[] _templateParts;

        public ITemplateCellValueFormatter Formatter { get; private set; }
        public string AttributeName { get; private set; }

        public override ExcelTemplateRow Row
        {
            get
            {
                return base.Row;
            }
            set
            {
                // Only option-only cells, those with an empty attribute name, set the row's sort
                // keys.
                if (string.IsNullOrEmpty(AttributeName))
                {
                    ApplyRowSettings(value);
                }
                base.Row = value;
            }
        }

        protected ExcelTemplateCell(int column, string valueTemplate) : base(column)
        {
            ParseValueTemplate(valueTemplate);
        }

        private void ParseValueTemplate(string valueTemplate)
        {
            _templateParts = valueTemplate.Split(':');
            AttributeName = _templateParts[0];
            Formatter = CreateFormatter(_templateParts);
        }

        private ITemplateCellValueFormatter CreateFormatter(string[] parts)
        {
            // Any other second part leaves the raw value unformatted, and parts after the second
            // are ignored here.
            if (parts.Length >= 2 && parts[1].Equals("checkbox", StringComparison.OrdinalIgnoreCase))
            {
                return new CheckBoxValueFormatter();
            }
            return null;
        }

        class CheckBoxValueFormatter : ITemplateCellValueFormatter
        {
            public object Format(object value)
            {
                bool checkState = false;
                if (value != null)
                {
                    // Only text that bool.TryParse accepts, such as "True" or "false", counts; "1"
                    // or "yes" leave the box empty.
                    bool.TryParse(value.ToString(), out checkState);
                }

                return checkState ? "X" : string.Empty;
            }
        }

        internal static ExcelTemplateCellBase FromCellValue(string value, int column)
        {
            var cellValue = value.Trim();

            var match = CellTemplatePattern.Match(cellValue);
            if (match.Success)
            {
                var parts = match.Groups[1].Value.Split(':');
                // Parts after "snapshot" become the snapshot cell's options, such as its target
                // height.
                if (parts.Length > 1 && parts[1].Equals("snapshot", StringComparison.OrdinalIgnoreCase))
                    return new SnapshotTemplateCell(column, parts[0], parts.Skip(2).ToArray());

                return new ExcelTemplateCell(column, match.Groups[1].Value);
            }
            return null;
        }

        internal override object Expand(Feature feature, List<string> attributeNames)
        {
            if (string.IsNullOrEmpty(AttributeName))
            {
                return null;
            }

            var attributeName = attributeNames.FirstOrDefault(x => x.Equals(AttributeName, StringComparison.OrdinalIgnoreCase));

            if (attributeName != null)
            {
                // Attribute names match the feature's own names without regard to case; an absent
                // attribute yields null.
                return FormatValue(feature.Attributes[attributeName]);
            }
            return null;
        }

        private object FormatValue(object value)
        {
            if (Formatter == null)
            {
                return value;
            }

            return Formatter.Format(value);
        }

        private void ApplyRowSettings(ExcelTemplateRow row)
        {
            if (row != null && _templateParts != null)
            {
                // ApplyOption ignores parts without "=", including the empty attribute name in
                // front.
                foreach (var part in _templateParts)
                {
                    row.ApplyOption(part);
                }
            }
        }
    }
}
