/*
 * Holds per-layer drawing settings for lines, fills, text, tooltips, size and transparency. The
 * constructor starts Transparency at 1.0 and leaves every other property at its type default.
 */
using System.Drawing;

namespace Core.Views.OpenGL
{
    public class DrawingOptions
    {
        public DrawingOptions()
        {
            Transparency = 1.0;
        }

        public Color LineColor { get; set; }

        public float LineWidth { get; set; }

        public Color FillColor { get; set; }

        public Color TextColor { get; set; }
        public bool ShowText { get; set; }
        public string TextFormat { get; set; }

        public bool ShowToolTip { get; set; }

        public float Size { get; set; }

        public double Transparency { get; set; }
    }
}
