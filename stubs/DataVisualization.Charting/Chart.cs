// Stand-in for the Chart control of System.Windows.Forms.DataVisualization, which Mono does not
// implement: the control holds its chart areas, series and images and draws them with GDI+,
// the areas stacked from the top; dragging over an area with user selection zooms to the stretch.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Chart : Control, ISupportInitialize
    {
        /// <summary>The colours of series that have none, by their place in the chart.</summary>
        private static readonly Color[] Palette = { Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146) };

        private ChartArea _selecting;
        private Point _from;
        private Point _to;

        public Chart()
        {
            ChartAreas = new ChartAreaCollection(this);
            Series = new SeriesCollection(this);
            Images = new NamedImagesCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public ChartAreaCollection ChartAreas { get; private set; }

        public SeriesCollection Series { get; private set; }

        public NamedImagesCollection Images { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        /// <summary>The series drawn in the area: those naming it, and in the first area those naming none that exists.</summary>
        private System.Collections.Generic.List<Series> SeriesIn(ChartArea area)
        {
            return Series.Where(s => s.ChartArea == area.Name || (area == ChartAreas[0] && ChartAreas.FindByName(s.ChartArea) == null)).ToList();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var areas = ChartAreas.Where(a => a.Visible).ToList();
            if (areas.Count == 0)
                return;

            var lefts = areas.Select(a => a.Scale(e.Graphics, Font, SeriesIn(a))).ToList();
            int height = ClientSize.Height / areas.Count;
            for (int i = 0; i < areas.Count; i++)
            {
                // Areas that line up with each other share the widest room for the Y labels.
                int left = Enumerable.Range(0, areas.Count)
                    .Where(j => j == i || areas[j].Name == areas[i].AlignWithChartArea || areas[j].AlignWithChartArea == areas[i].Name)
                    .Max(j => lefts[j]);
                areas[i].Paint(e.Graphics, Font, new Rectangle(0, i * height, ClientSize.Width, height), left, SeriesIn(areas[i]),
                    s => s.Color.IsEmpty ? Palette[Series.IndexOf(s) % Palette.Length] : s.Color, Images);
            }

            if (_selecting != null)
            {
                using (var brush = new SolidBrush(Color.FromArgb(60, Color.SteelBlue)))
                    e.Graphics.FillRectangle(brush, Selection());
            }
        }

        /// <summary>The dragged stretch, across the whole plot along an axis without user selection.</summary>
        private Rectangle Selection()
        {
            var plot = _selecting.PlotRect;
            int left = plot.Left, right = plot.Right, top = plot.Top, bottom = plot.Bottom;
            if (_selecting.CursorX.IsUserSelectionEnabled)
            {
                left = Math.Max(plot.Left, Math.Min(_from.X, _to.X));
                right = Math.Min(plot.Right, Math.Max(_from.X, _to.X));
            }
            if (_selecting.CursorY.IsUserSelectionEnabled)
            {
                top = Math.Max(plot.Top, Math.Min(_from.Y, _to.Y));
                bottom = Math.Min(plot.Bottom, Math.Max(_from.Y, _to.Y));
            }
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _selecting = e.Button != MouseButtons.Left ? null : ChartAreas.FirstOrDefault(a => a.Visible && a.PlotRect.Contains(e.Location)
                && (a.CursorX.IsUserSelectionEnabled || a.CursorY.IsUserSelectionEnabled));
            _from = _to = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_selecting != null)
            {
                _to = e.Location;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_selecting == null)
                return;
            var area = _selecting;
            var stretch = Selection();
            _selecting = null;
            if (area.CursorX.IsUserSelectionEnabled && stretch.Width > 3)
                area.AxisX.ScaleView.Zoom(area.AxisX.FromPixel(stretch.Left, area.PlotRect), area.AxisX.FromPixel(stretch.Right, area.PlotRect));
            if (area.CursorY.IsUserSelectionEnabled && stretch.Height > 3)
                area.AxisY.ScaleView.Zoom(area.AxisY.FromPixel(stretch.Bottom, area.PlotRect), area.AxisY.FromPixel(stretch.Top, area.PlotRect));
            Invalidate();
        }
    }
}
