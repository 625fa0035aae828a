using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Reads the embedded resources of a form or control; the image files behind them are not in
    /// the repository, so an object that is not embedded comes as a small plain square drawn in
    /// code.
    /// </summary>
    public class PlaceholderResourceManager : ComponentResourceManager
    {
        public PlaceholderResourceManager(Type type)
            : base(type)
        {
        }

        public override object GetObject(string name)
        {
            return GetObject(name, null);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            try
            {
                return base.GetObject(name, culture);
            }
            catch (MissingManifestResourceException)
            {
                var picture = new Bitmap(16, 16);
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    graphics.DrawRectangle(Pens.DimGray, 0, 0, 15, 15);
                }
                return picture;
            }
        }
    }
}
