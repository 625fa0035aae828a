/*
 * Expands a template cell whose attribute holds an image file name into a picture that fits the
 * cell's row. The file is looked up under the recording directory's entities folder. If the
 * attribute, its value or the file is missing, the cell is cleared. Expand runs first and only
 * grows the row height, leaving the template text in place. ExpandSecondPass later finds that text
 * again, adds the picture at the cell's top-left corner and clears the value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using OfficeOpenXml;

namespace Core.Layers.IO.Writers.Excel
{
    internal class SnapshotTemplateCell : ExcelTemplateCellBase
    {
        /// <summary>
        /// Target image height in pixels, taken from the first option: "{Photo:snapshot:120}" gives
        /// 120. It is null when that option is absent or not an integer, and then the image keeps
        /// its own size.
        /// </summary>
        private readonly int? _cellHeight;
        public string AttributeName { get; private set; }

        internal SnapshotTemplateCell(int column, string attributeName, string[] options) : base(column)
        {
            AttributeName = attributeName;

            int colHeight;
            if (options.Length > 0 && int.TryParse(options[0], out colHeight))
                _cellHeight = colHeight;
        }

        internal override void Expand(Feature feature, List<string> attributeNames, ExcelRange cell, ExpandOptions options)
        {
            if (!string.IsNullOrEmpty(AttributeName))
            {
                var attributeName = attributeNames.FirstOrDefault(x => x.Equals(AttributeName, StringComparison.OrdinalIgnoreCase));
                if (attributeName != null)
                {
                    // string.Format turns a null attribute value into an empty string, so the
                    // lookup tests the search directory itself, which File.Exists rejects, and the
                    // cell is cleared.
                    var snapshotPath = string.Format("{0}", feature.Attributes[attributeName]);

                    var fullPath = FindFullSnapshotPath(snapshotPath, options);
                    if (fullPath != null)
                    {
                        // The template text stays in the cell on success so the second pass can
                        // recognise this cell again.
                        SetRowHeight(cell, fullPath);
                        return;
                    }
                }
            }
            cell.Value = null;
        }

        internal override void ExpandSecondPass(Feature feature, List<string> attributeNames, ExcelRange cell, ExpandOptions options)
        {
            if (!string.IsNullOrEmpty(AttributeName))
            {
                var attributeName = attributeNames.FirstOrDefault(x => x.Equals(AttributeName, StringComparison.OrdinalIgnoreCase));
                if (attributeName != null)
                {
                    var snapshotPath = string.Format("{0}", feature.Attributes[attributeName]);
                    var fullPath = FindFullSnapshotPath(snapshotPath, options);
                    if (fullPath != null)
                    {
                        InsertImage(cell, fullPath);
                        return;
                    }
                }
            }
            cell.Value = null;
        }

        private void SetRowHeight(ExcelRange cell, string fullPath)
        {
            try
            {
                using (var img = System.Drawing.Image.FromFile(fullPath))
                {
                    var height = img.Height;
                    var width = img.Width;

                    if (_cellHeight != null)
                    {
                        // Only the scaled height is used here, so a target of 100 gives a height
                        // of 100 whatever the image size.
                        var ratio = (double)_cellHeight / (double)img.Height;

                        height = (int)(img.Height * ratio);
                        width = (int)(img.Width * ratio);
                    }

                    var r = cell.Worksheet.Row(cell.Start.Row);
                    // Math.Max only lets the row grow, so several snapshot cells on one row leave
                    // it tall enough for the highest image; 100 pixels become 75 points.
                    r.Height = Math.Max(Pixel2RowHeight(height), r.Height);
                }
            }
            catch (Exception)
            {
            }
        }

        private void InsertImage(ExcelRange cell, string fullPath)
        {
            cell.Value = null;

            // The drawing name is built from the cell address, so each cell's picture gets its own
            // name.
            var img = cell.Worksheet.Drawings.AddPicture("Screenshot" + cell.Address, new FileInfo(fullPath));

            var height = img.Image.Height;
            var width = img.Image.Width;

            if (_cellHeight != null)
            {
                // Both sides are scaled by one ratio to keep the aspect ratio: a 400x300 image
                // with a target of 100 becomes 133x100.
                var ratio = (double)_cellHeight / (double)img.Image.Height;

                height = (int)(img.Image.Height * ratio);
                width = (int)(img.Image.Width * ratio);
            }

            img.SetSize(width, height);
            // SetPosition takes zero-based row and column indexes, hence the minus one on the
            // 1-based cell position.
            img.SetPosition(cell.Start.Row - 1, 0, cell.Start.Column - 1, 0);
        }

        private string FindFullSnapshotPath(string snapshotPath, ExpandOptions options)
        {
            foreach (var searchPath in GetSearchPaths(options))
            {
                // Path.Combine returns the attribute value unchanged when it is already an
                // absolute path, so such values bypass the recording directory.
                var searchPathWithFile = Path.Combine(searchPath, snapshotPath);
                if (File.Exists(searchPathWithFile))
                {
                    return searchPathWithFile;
                }
            }
            return null;
        }

        private IEnumerable<string> GetSearchPaths(ExpandOptions options)
        {

            // With no recording directory nothing is yielded, and every snapshot lookup returns
            // null.
            if (!string.IsNullOrEmpty(options.RecordingPath))
            {
                yield return Path.Combine(options.RecordingPath, "entities");
            }
        }

        private static double Pixel2ColumnWidth(ExcelWorksheet ws, int pixels)
        {
            // Get MaxDigitWidth from the workbook so we take into account the font defaultset for the workbook (when creating the workbook) 
            var mdw = ws.Workbook.MaxFontWidth;

            // Calculate the number of characters in the width based on the pixel width. 
            var numChars = decimal.Truncate(((pixels - 5) / mdw * 100) + 0.5m) / 100;

            // Now use the NumberOfCharactersInWidth to calculate how many pixels that are needed 
            var px2 = decimal.Truncate((numChars * mdw + 5) / mdw * 256) / 256;
            return Convert.ToDouble(px2);
        }

        private static double Pixel2RowHeight(int pixels)
        {
            // Converts pixels to points at 96 pixels per inch: 200 pixels become 150.
            return pixels * 0.75;
        }
    }
}
