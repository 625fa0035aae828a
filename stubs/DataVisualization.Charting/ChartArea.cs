// Stand-in for the Chart control of System.Windows.Forms.DataVisualization, which Mono does not
// implement: a chart area with its axes, cursors and zoom, which scales and draws its series.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Grid : ChartElement
    {
        internal Grid(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }
    }

    public class TickMark : Grid
    {
        internal TickMark(bool enabled) : base(enabled)
        {
        }
    }

    public class LabelStyle : ChartElement
    {
        /// <summary>The .NET number format of the labels, e.g. "0.0"; empty for the general one.</summary>
        public string Format { get; set; } = string.Empty;

        public bool IsEndLabelVisible { get; set; } = true;
    }

    /// <summary>The colours of an axis' scroll bar; the stand-in shows no scroll bar.</summary>
    public class AxisScrollBar : ChartElement
    {
        public Color BackColor { get; set; } = Color.Empty;

        public Color ButtonColor { get; set; } = Color.Empty;

        public ScrollBarButtonStyles ButtonStyle { get; set; } = ScrollBarButtonStyles.All;
    }

    public class ChartArea3DStyle : ChartElement
    {
        public int PointDepth { get; set; } = 100;
    }

    /// <summary>The cursor of an axis; with user selection the mouse drags out a stretch to zoom to.</summary>
    public class Cursor : ChartElement
    {
        public int LineWidth { get; set; } = 1;

        public bool IsUserEnabled { get; set; }

        public bool IsUserSelectionEnabled { get; set; }
    }

    /// <summary>The stretch of an axis in view; each zoom can be undone.</summary>
    public class AxisScaleView : ChartElement
    {
        private readonly Stack<Tuple<double, double>> _history = new Stack<Tuple<double, double>>();
        private double _position = double.NaN;

        internal AxisScaleView(Axis axis)
        {
            Parent = axis;
        }

        /// <summary>The start of the stretch in view.</summary>
        public double Position
        {
            get { return _position; }
            set { _position = value; Invalidate(); }
        }

        /// <summary>The length of the stretch in view; NaN when the whole axis is shown.</summary>
        public double Size { get; private set; } = double.NaN;

        public bool IsZoomed
        {
            get { return !double.IsNaN(Size); }
        }

        public void Zoom(double viewStart, double viewEnd)
        {
            _history.Push(Tuple.Create(_position, Size));
            _position = Math.Min(viewStart, viewEnd);
            Size = Math.Abs(viewEnd - viewStart);
            Invalidate();
        }

        /// <summary>Undoes the given number of zooms; 0 undoes them all.</summary>
        public void ZoomReset(int numberOfViews)
        {
            int count = numberOfViews <= 0 ? _history.Count : Math.Min(numberOfViews, _history.Count);
            for (int i = 0; i < count; i++)
            {
                var view = _history.Pop();
                _position = view.Item1;
                Size = view.Item2;
            }
            Invalidate();
        }
    }

    /// <summary>An axis: its limits, or the values' range where a limit is not set, its labels and title.</summary>
    public class Axis : ChartElement
    {
        private readonly bool _vertical;
        private double _minimum = double.NaN;
        private double _maximum = double.NaN;
        private double _interval;
        private string _title = string.Empty;

        internal Axis(ChartArea area, bool vertical)
        {
            Parent = area;
            _vertical = vertical;
            ScaleView = new AxisScaleView(this);
        }

        public double Minimum
        {
            get { return _minimum; }
            set { _minimum = value; Invalidate(); }
        }

        public double Maximum
        {
            get { return _maximum; }
            set { _maximum = value; Invalidate(); }
        }

        /// <summary>The step between labels; 0 lets the axis choose one.</summary>
        public double Interval
        {
            get { return _interval; }
            set { _interval = value; Invalidate(); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value ?? string.Empty; Invalidate(); }
        }

        /// <summary>
        /// Scale in this stub never reads this flag, unlike the library, where it decides whether a
        /// margin is added at the ends of the axis range.
        /// </summary>
        public bool IsMarginVisible { get; set; } = true;

        public LabelStyle LabelStyle { get; } = new LabelStyle();

        public Grid MajorGrid { get; } = new Grid(true);

        public Grid MinorGrid { get; } = new Grid(false);

        public TickMark MajorTickMark { get; } = new TickMark(true);

        public TickMark MinorTickMark { get; } = new TickMark(false);

        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();

        public AxisScaleView ScaleView { get; private set; }

        internal double ViewMinimum { get; private set; }

        internal double ViewMaximum { get; private set; }

        internal double Step { get; private set; }

        /// <summary>
        /// Works out the stretch shown: the zoomed view, else the set limits, and where a limit is
        /// not set the values' range rounded to a step (vertical axes start from zero).
        /// </summary>
        internal void Scale(IEnumerable<double> values)
        {
            double min = Minimum, max = Maximum;
            if (double.IsNaN(min) || double.IsNaN(max))
            {
                var known = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
                double low = known.Count > 0 ? known.Min() : 0, high = known.Count > 0 ? known.Max() : 1;
                if (_vertical)
                {
                    low = Math.Min(low, 0);
                    high = Math.Max(high, 0);
                }
                if (high <= low)
                    high = low + 1;
                double step = Nice((high - low) / 5);
                if (double.IsNaN(min))
                    min = double.IsNaN(max) || Math.Floor(low / step) * step < max ? Math.Floor(low / step) * step : max - step;
                if (double.IsNaN(max))
                    max = Math.Max(Math.Ceiling(high / step) * step, min + step);
            }
            if (ScaleView.IsZoomed)
            {
                min = ScaleView.Position;
                max = ScaleView.Position + ScaleView.Size;
            }
            if (!(max > min))
                max = min + 1;
            ViewMinimum = min;
            ViewMaximum = max;
            Step = Interval > 0 && (max - min) / Interval <= 100 ? Interval : Nice((max - min) / 5);
        }

        private static double Nice(double raw)
        {
            if (!(raw > 0))
                return 1;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / power;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * power;
        }

        /// <summary>The values labelled: from a set minimum, else from the first whole step.</summary>
        internal IEnumerable<double> Ticks()
        {
            double first = !ScaleView.IsZoomed && !double.IsNaN(Minimum) ? ViewMinimum : Math.Ceiling(ViewMinimum / Step - 1e-9) * Step;
            for (int i = 0; first + i * Step <= ViewMaximum + Step * 1e-9; i++)
                yield return first + i * Step;
        }

        internal string Label(double value)
        {
            return Math.Round(value, 9).ToString(LabelStyle.Format, CultureInfo.CurrentCulture);
        }

        internal float ToPixel(double value, Rectangle plot)
        {
            double t = (value - ViewMinimum) / (ViewMaximum - ViewMinimum);
            double pixel = _vertical ? plot.Bottom - t * plot.Height : plot.Left + t * plot.Width;
            return (float)Math.Max(-1e5, Math.Min(1e5, pixel));
        }

        internal double FromPixel(float pixel, Rectangle plot)
        {
            double t = _vertical ? (plot.Bottom - pixel) / (double)plot.Height : (pixel - plot.Left) / (double)plot.Width;
            return ViewMinimum + t * (ViewMaximum - ViewMinimum);
        }
    }

    /// <summary>A plot of the chart, with an X and a Y axis, in which series are drawn.</summary>
    public class ChartArea : ChartNamedElement
    {
        private Color _backColor = Color.Empty;
        private bool _visible = true;

        public ChartArea()
        {
            AxisX = new Axis(this, false);
            AxisY = new Axis(this, true);
            AxisX2 = new Axis(this, false);
            AxisY2 = new Axis(this, true);
        }

        public ChartArea(string name) : this()
        {
            Name = name;
        }

        public Axis AxisX { get; private set; }

        public Axis AxisY { get; private set; }

        /// <summary>The secondary axes; the stand-in does not draw them.</summary>
        public Axis AxisX2 { get; private set; }

        public Axis AxisY2 { get; private set; }

        public Cursor CursorX { get; } = new Cursor();

        public Cursor CursorY { get; } = new Cursor();

        public ChartArea3DStyle Area3DStyle { get; } = new ChartArea3DStyle();

        /// <summary>The area whose plot this one lines up with.</summary>
        public string AlignWithChartArea { get; set; } = string.Empty;

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; Invalidate(); }
        }

        /// <summary>The name of a chart image drawn behind the plot.</summary>
        public string BackImage { get; set; } = string.Empty;

        public ChartImageAlignmentStyle BackImageAlignment { get; set; }

        public ChartImageWrapMode BackImageWrapMode { get; set; }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Invalidate(); }
        }

        /// <summary>Where the plot was last drawn.</summary>
        internal Rectangle PlotRect { get; private set; }

        /// <summary>Scales both axes to the series and returns the room the Y labels and title take.</summary>
        internal int Scale(Graphics g, Font font, List<Series> series)
        {
            AxisX.Scale(series.SelectMany(s => s.Points).Select(p => p.XValue));
            AxisY.Scale(series.SelectMany(s => s.Points).Select(p => p.YValues[0]));
            float labels = AxisY.Ticks().Select(v => g.MeasureString(AxisY.Label(v), font).Width).DefaultIfEmpty(0).Max();
            return (int)labels + 10 + (AxisY.Title.Length > 0 ? font.Height + 4 : 0);
        }

        internal void Paint(Graphics g, Font font, Rectangle outer, int left, List<Series> series, Func<Series, Color> colorOf, NamedImagesCollection images)
        {
            int line = font.Height;
            PlotRect = Rectangle.FromLTRB(outer.Left + left, outer.Top + line / 2 + 4, outer.Right - 12, outer.Bottom - line - 8 - (AxisX.Title.Length > 0 ? line + 2 : 0));
            if (PlotRect.Width < 2 || PlotRect.Height < 2)
                return;

            if (!BackColor.IsEmpty)
            {
                using (var brush = new SolidBrush(BackColor))
                    g.FillRectangle(brush, PlotRect);
            }
            Image back = string.IsNullOrEmpty(BackImage) ? null : images.FindByName(BackImage)?.Image;
            // Every wrap mode but Scaled is tiled here without mirroring, and BackImageAlignment
            // is never read. In the library, Unscaled draws the image once at the place the
            // alignment gives, and the TileFlip modes mirror the tiles.
            if (back != null && BackImageWrapMode == ChartImageWrapMode.Scaled)
                g.DrawImage(back, PlotRect);
            else if (back != null)
            {
                using (var brush = new TextureBrush(back))
                    g.FillRectangle(brush, PlotRect);
            }

            PaintAxis(g, font, AxisX);
            PaintAxis(g, font, AxisY);

            var state = g.Save();
            g.SetClip(PlotRect);
            foreach (var s in series)
                PaintSeries(g, s, colorOf(s), images);
            g.Restore(state);

            g.DrawLine(Pens.Black, PlotRect.Left, PlotRect.Top, PlotRect.Left, PlotRect.Bottom);
            g.DrawLine(Pens.Black, PlotRect.Left, PlotRect.Bottom, PlotRect.Right, PlotRect.Bottom);
            using (var centre = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                if (AxisX.Title.Length > 0)
                    g.DrawString(AxisX.Title, font, Brushes.Black, new RectangleF(PlotRect.Left, outer.Bottom - line - 2, PlotRect.Width, line), centre);
                if (AxisY.Title.Length > 0)
                {
                    var titleState = g.Save();
                    g.TranslateTransform(outer.Left + 2 + line / 2f, PlotRect.Top + PlotRect.Height / 2f);
                    g.RotateTransform(-90);
                    g.DrawString(AxisY.Title, font, Brushes.Black, new RectangleF(-PlotRect.Height / 2f, -line / 2f, PlotRect.Height, line), centre);
                    g.Restore(titleState);
                }
            }
        }

        private void PaintAxis(Graphics g, Font font, Axis axis)
        {
            bool vertical = axis == AxisY;
            var ticks = axis.Ticks().ToList();
            using (var format = new StringFormat { Alignment = vertical ? StringAlignment.Far : StringAlignment.Center, LineAlignment = vertical ? StringAlignment.Center : StringAlignment.Near })
            {
                foreach (double value in ticks)
                {
                    float p = axis.ToPixel(value, PlotRect);
                    if (axis.MajorGrid.Enabled)
                        Line(g, Pens.LightGray, vertical, p, 0, vertical ? PlotRect.Width : PlotRect.Height);
                    if (axis.MajorTickMark.Enabled)
                        Line(g, Pens.Black, vertical, p, -5, 0);
                    if (axis.MinorTickMark.Enabled)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            float minor = axis.ToPixel(value + i * axis.Step / 5, PlotRect);
                            if (vertical ? minor >= PlotRect.Top : minor <= PlotRect.Right)
                                Line(g, Pens.Black, vertical, minor, -3, 0);
                        }
                    }
                    if (!axis.LabelStyle.IsEndLabelVisible && (value == axis.ViewMinimum || value == axis.ViewMaximum))
                        continue;
                    var at = vertical ? new PointF(PlotRect.Left - 6, p) : new PointF(p, PlotRect.Bottom + 6);
                    g.DrawString(axis.Label(value), font, Brushes.Black, at, format);
                }
            }
        }

        /// <summary>A line across the axis at pixel p, from 'from' to 'to' pixels into the plot.</summary>
        private void Line(Graphics g, Pen pen, bool vertical, float p, int from, int to)
        {
            if (vertical)
                g.DrawLine(pen, PlotRect.Left + from, p, PlotRect.Left + to, p);
            else
                g.DrawLine(pen, p, PlotRect.Bottom - from, p, PlotRect.Bottom - to);
        }

        private void PaintSeries(Graphics g, Series series, Color color, NamedImagesCollection images)
        {
            var points = series.Points.ToList();
            var pixels = points.Select(p => new PointF(AxisX.ToPixel(p.XValue, PlotRect), AxisY.ToPixel(p.YValues[0], PlotRect))).ToArray();
            Func<int, Color> colorAt = i => points[i].Color.IsEmpty ? color : points[i].Color;

            // Only Point and Area are told apart here; every other chart type, Column and Bar
            // included, is drawn as a line, unlike the library.
            if (series.ChartType == SeriesChartType.Point)
            {
                for (int i = 0; i < pixels.Length; i++)
                {
                    using (var brush = new SolidBrush(colorAt(i)))
                        g.FillEllipse(brush, pixels[i].X - 3, pixels[i].Y - 3, 6, 6);
                }
            }
            else
            {
                // The stretch from one point to the next takes the colour of the next; stretches
                // of one colour are drawn together.
                float baseline = AxisY.ToPixel(Math.Max(AxisY.ViewMinimum, Math.Min(AxisY.ViewMaximum, 0)), PlotRect);
                int start = 0;
                for (int i = 1; i < pixels.Length; i++)
                {
                    if (i < pixels.Length - 1 && colorAt(i + 1) == colorAt(i))
                        continue;
                    var run = pixels.Skip(start).Take(i - start + 1).ToArray();
                    if (series.ChartType == SeriesChartType.Area)
                    {
                        var outline = run.Concat(new[] { new PointF(run[run.Length - 1].X, baseline), new PointF(run[0].X, baseline) }).ToArray();
                        using (var brush = new SolidBrush(colorAt(i)))
                            g.FillPolygon(brush, outline);
                        if (!points[i].BorderColor.IsEmpty)
                        {
                            using (var pen = new Pen(points[i].BorderColor))
                                g.DrawLines(pen, run);
                        }
                    }
                    else
                    {
                        // Lines are always 2 pixels wide here, whatever the series sets, while the
                        // library draws them with the series' border width, which defaults to 1.
                        using (var pen = new Pen(colorAt(i), 2))
                            g.DrawLines(pen, run);
                    }
                    start = i;
                }
            }

            // Only marker images are drawn here; the library also draws the marker shapes that a
            // series' marker style selects, which nothing in this stub does.
            for (int i = 0; i < points.Count; i++)
            {
                Image marker = points[i].MarkerImage.Length == 0 ? null : images.FindByName(points[i].MarkerImage)?.Image;
                if (marker != null)
                    g.DrawImage(marker, pixels[i].X - marker.Width / 2f, pixels[i].Y - marker.Height / 2f, marker.Width, marker.Height);
            }
        }
    }
}
