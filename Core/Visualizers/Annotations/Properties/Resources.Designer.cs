namespace Core.Visualizers.Annotations.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class for the tool bar images of the annotations panel. The
    ///   images are small plain pictures drawn in code: the original image files are not in the
    ///   repository.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        internal Resources() {
        }
        
        internal static System.Drawing.Bitmap arrow_left {
            get {
                return Picture("<");
            }
        }
        
        internal static System.Drawing.Bitmap arrow_right {
            get {
                return Picture(">");
            }
        }
        
        internal static System.Drawing.Bitmap cancel_edit {
            get {
                return Picture("x");
            }
        }
        
        internal static System.Drawing.Bitmap folder_document {
            get {
                return Picture("F");
            }
        }
        
        internal static System.Drawing.Bitmap page_add {
            get {
                return Picture("+");
            }
        }
        
        internal static System.Drawing.Bitmap page_delete {
            get {
                return Picture("-");
            }
        }
        
        internal static System.Drawing.Bitmap page_edit {
            get {
                return Picture("E");
            }
        }
        
        internal static System.Drawing.Bitmap page_save {
            get {
                return Picture("S");
            }
        }
        
        /// <summary>
        ///   A 16 x 16 picture with the sign in the middle.
        /// </summary>
        private static System.Drawing.Bitmap Picture(string sign) {
            var bitmap = new System.Drawing.Bitmap(16, 16);
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 9, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel)) {
                graphics.DrawRectangle(System.Drawing.Pens.DimGray, 0, 0, 15, 15);
                var format = new System.Drawing.StringFormat { Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center };
                graphics.DrawString(sign, font, System.Drawing.Brushes.Black, new System.Drawing.RectangleF(0, 0, 16, 16), format);
            }
            return bitmap;
        }
    }
}
