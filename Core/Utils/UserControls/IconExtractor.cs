using System;
using System.Drawing;
using System.IO;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Gives the small picture that stands for a file in a list: the icon the system associates
    /// with it, or a plain page marked with the extension when there is none.
    /// </summary>
    public class IconExtractor
    {
        public Image Extract(string filename)
        {
            try
            {
                using (Icon icon = Icon.ExtractAssociatedIcon(filename))
                {
                    if (icon != null)
                    {
                        return icon.ToBitmap();
                    }
                }
            }
            catch (Exception)
            {
                // A missing file or one without an icon gets the plain page below.
            }

            var picture = new Bitmap(16, 16);
            using (Graphics graphics = Graphics.FromImage(picture))
            using (var font = new Font(FontFamily.GenericSansSerif, 5, GraphicsUnit.Pixel))
            {
                graphics.FillRectangle(Brushes.White, 2, 0, 12, 15);
                graphics.DrawRectangle(Pens.DimGray, 2, 0, 11, 15);
                graphics.DrawString(Path.GetExtension(filename).TrimStart('.'), font, Brushes.Black, 2, 5);
            }
            return picture;
        }
    }
}
