namespace Core.Maps {
    using System.Drawing;
    
    
    /// <summary>
    ///   The map's images, drawn in code.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        ///   A red cross hair, 32 by 32 pixels.
        /// </summary>
        internal static Bitmap crosshair {
            get {
                var bmp = new Bitmap(32, 32);
                using (var g = Graphics.FromImage(bmp))
                using (var pen = new Pen(Color.Red, 2)) {
                    g.DrawLine(pen, 16, 0, 16, 31);
                    g.DrawLine(pen, 0, 16, 31, 16);
                    g.DrawEllipse(pen, 8, 8, 16, 16);
                }
                return bmp;
            }
        }
        
        /// <summary>
        ///   A grey question mark, 16 by 16 pixels.
        /// </summary>
        internal static Bitmap unknown {
            get {
                var bmp = new Bitmap(16, 16);
                using (var g = Graphics.FromImage(bmp))
                using (var font = new Font(FontFamily.GenericSansSerif, 9, FontStyle.Bold)) {
                    g.DrawString("?", font, Brushes.Gray, 2, 0);
                }
                return bmp;
            }
        }
        
        /// <summary>
        ///   A blue pin with a white rim, 12 by 12 pixels.
        /// </summary>
        internal static Bitmap travelpoint {
            get {
                var bmp = new Bitmap(12, 12);
                using (var g = Graphics.FromImage(bmp)) {
                    g.FillEllipse(Brushes.RoyalBlue, 1, 1, 10, 10);
                    g.DrawEllipse(Pens.White, 1, 1, 10, 10);
                }
                return bmp;
            }
        }
    }
}
