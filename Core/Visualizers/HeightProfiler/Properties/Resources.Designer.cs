namespace Core.Visualizers.HeightProfiler.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class for the images of the height profiler. The images are
    ///   small plain pictures drawn in code: the original image files are not in the repository.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        internal Resources() {
        }
        
        /// <summary>
        ///   The marker of the current position on the profile: a red dot of 12 x 12.
        /// </summary>
        internal static System.Drawing.Bitmap marker {
            get {
                var bitmap = new System.Drawing.Bitmap(12, 12);
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap)) {
                    graphics.FillEllipse(System.Drawing.Brushes.Red, 1, 1, 10, 10);
                    graphics.DrawEllipse(System.Drawing.Pens.White, 1, 1, 10, 10);
                }
                return bitmap;
            }
        }
        
        /// <summary>
        ///   The background of the height area: a sky that fades from blue to white.
        /// </summary>
        internal static System.Drawing.Bitmap skybg {
            get {
                var bitmap = new System.Drawing.Bitmap(64, 64);
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                using (var brush = new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Rectangle(0, 0, 64, 64), System.Drawing.Color.SkyBlue, System.Drawing.Color.White, 90f)) {
                    graphics.FillRectangle(brush, 0, 0, 64, 64);
                }
                return bitmap;
            }
        }
    }
}
