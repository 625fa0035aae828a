// Stand-in for OxyPlot.WindowsForms (not served): a plain control that holds its PlotModel and
// draws nothing; panning and zooming settings are kept but unused.
using System.Windows.Forms;

namespace OxyPlot.WindowsForms
{
    /// <summary>The plot control of OxyPlot 1.x/2.x for Windows Forms, without rendering.</summary>
    public class Plot : UserControl
    {
        /// <summary>The model shown in the control.</summary>
        public PlotModel Model { get; set; }

        public double KeyboardPanHorizontalStep { get; set; } = 0.1;

        public double KeyboardPanVerticalStep { get; set; } = 0.1;

        public Cursor PanCursor { get; set; } = Cursors.Hand;

        public Cursor ZoomHorizontalCursor { get; set; } = Cursors.SizeWE;

        public Cursor ZoomRectangleCursor { get; set; } = Cursors.SizeNWSE;

        public Cursor ZoomVerticalCursor { get; set; } = Cursors.SizeNS;
    }
}
