namespace BaseApplication.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class for the menu images of the main window. The images are
    ///   small plain pictures drawn in code: the original image files are not in the repository.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        internal Resources() {
        }
        
        internal static System.Drawing.Bitmap close {
            get {
                return Picture("x");
            }
        }
        
        internal static System.Drawing.Bitmap open {
            get {
                return Picture("o");
            }
        }
        
        internal static System.Drawing.Bitmap options {
            get {
                return Picture("*");
            }
        }
        
        internal static System.Drawing.Bitmap page_white_text {
            get {
                return Picture("=");
            }
        }
        
        private static System.Drawing.Bitmap Picture(string mark) {
            var picture = new System.Drawing.Bitmap(16, 16);
            using (var graphics = System.Drawing.Graphics.FromImage(picture)) {
                graphics.DrawRectangle(System.Drawing.Pens.DimGray, 0, 0, 15, 15);
                graphics.DrawString(mark, System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, 2, 1);
            }
            return picture;
        }
    }
}
