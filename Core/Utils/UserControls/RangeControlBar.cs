/*
 * Maps values to pixels along the bar and back, with both ends inset so marks at the limits fit. A
 * press picks the nearer mark, each move updates that end of the range, and the release ends the
 * drag; painting reads the same fields to draw the bar, range, ticks and marks. Code may set the
 * range properties freely, but a drag keeps the minimum at or below the maximum and both within
 * the total.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A scale from TotalMinimum to TotalMaximum with two marks that the user drags to choose the
    /// range RangeMinimum..RangeMaximum. Dragging raises RangeChanging, letting go RangeChanged.
    /// </summary>
    public class RangeControlBar : UserControl
    {
        public enum RangeBarOrientation
        {
            Horizontal,
            Vertical,
        }

        public enum TopBottomOrientation
        {
            Top,
            Bottom,
            Both,
        }

        public delegate void RangeChangedEventHandler(object sender, EventArgs e);

        public delegate void RangeChangingEventHandler(object sender, EventArgs e);

        private int _totalMinimum;
        private int _totalMaximum = 10;
        private int _rangeMinimum;
        private int _rangeMaximum = 10;
        /// <summary>
        /// Set by OnMouseDown and cleared by OnMouseUp; OnMouseMove acts only while it is nonzero.
        /// </summary>
        private int _dragging; // 0 none, 1 minimum mark, 2 maximum mark

        public RangeControlBar()
        {
            DivisionNum = 10;
            HeightOfBar = 8;
            HeightOfMark = 16;
            HeightOfTick = 4;
            InnerColor = Color.LightGreen;
            DoubleBuffered = true;
        }

        public event RangeChangedEventHandler RangeChanged;

        public event RangeChangingEventHandler RangeChanging;

        public RangeBarOrientation Orientation { get; set; }

        /// <summary>Which side of the bar the scale ticks are drawn on.</summary>
        public TopBottomOrientation ScaleOrientation { get; set; }

        /// <summary>The number of scale divisions.</summary>
        public int DivisionNum { get; set; }

        public int HeightOfBar { get; set; }

        public int HeightOfMark { get; set; }

        public int HeightOfTick { get; set; }

        /// <summary>The colour of the chosen range on the bar.</summary>
        public Color InnerColor { get; set; }

        /// <summary>Shows the range values beside the marks also when not dragging.</summary>
        public bool AlwayShowValue { get; set; }

        public int TotalMinimum
        {
            get { return _totalMinimum; }
            set { _totalMinimum = value; Invalidate(); }
        }

        public int TotalMaximum
        {
            get { return _totalMaximum; }
            set { _totalMaximum = value; Invalidate(); }
        }

        public int RangeMinimum
        {
            get { return _rangeMinimum; }
            // These setters only store the value and repaint. They neither clamp nor raise events,
            // so RangeChanged comes only from the mouse.
            set { _rangeMinimum = value; Invalidate(); }
        }

        public int RangeMaximum
        {
            get { return _rangeMaximum; }
            set { _rangeMaximum = value; Invalidate(); }
        }

        private bool Horizontal
        {
            get { return Orientation == RangeBarOrientation.Horizontal; }
        }

        private int Length
        {
            // This is the usable track in pixels: the size along the bar minus the inset at both
            // ends, and at least 1 so the divisions below never divide by zero. For example, width
            // 200 with HeightOfMark 16 gives an inset of 9 and a length of 182.
            get { return System.Math.Max(1, (Horizontal ? Width : Height) - 2 * Inset); }
        }

        private int Inset
        {
            // Depends on HeightOfMark, so changing the mark size also shifts where values sit on
            // the track.
            get { return HeightOfMark / 2 + 1; }
        }

        private int ToPixel(int value)
        {
            int span = _totalMaximum - _totalMinimum;
            // Widened to long before multiplying, so a large total range times the length cannot
            // overflow int. An empty total range puts every value at the start. For example, with
            // total 0..10 and length 182, value 5 maps to 9 + 91 = 100.
            return Inset + (span == 0 ? 0 : (int)((long)(value - _totalMinimum) * Length / span));
        }

        private int ToValue(int pixel)
        {
            // The inverse of ToPixel, rounded and clamped to the total range, so dragging past
            // either end sticks at the limit. For example, pixel 100 gives round(91 × 10 / 182) =
            // 5.
            int value = _totalMinimum + (int)System.Math.Round((double)(pixel - Inset) * (_totalMaximum - _totalMinimum) / Length);
            return System.Math.Max(_totalMinimum, System.Math.Min(_totalMaximum, value));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A disabled bar starts no drag, so the following moves and the release do nothing.
            if (!Enabled)
            {
                return;
            }
            int p = Horizontal ? e.X : e.Y;
            // On a tie, as when both marks sit on the same pixel, the minimum mark is taken.
            _dragging = System.Math.Abs(p - ToPixel(_rangeMinimum)) <= System.Math.Abs(p - ToPixel(_rangeMaximum)) ? 1 : 2;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging == 0)
            {
                return;
            }
            int value = ToValue(Horizontal ? e.X : e.Y);
            if (_dragging == 1)
            {
                // Each end is capped by the other, so the marks can meet but never cross.
                _rangeMinimum = System.Math.Min(value, _rangeMaximum);
            }
            else
            {
                _rangeMaximum = System.Math.Max(value, _rangeMinimum);
            }
            Invalidate();
            // Raised on every move during a drag, even when the value did not change.
            if (RangeChanging != null)
            {
                RangeChanging(this, EventArgs.Empty);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A release with no drag in progress raises nothing, including one after a press on a
            // disabled bar.
            if (_dragging == 0)
            {
                return;
            }
            _dragging = 0;
            Invalidate();
            if (RangeChanged != null)
            {
                RangeChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // across is the bar's centre line across its thickness. rect swaps the coordinates for
            // a vertical bar, so the drawing below is written once in along/across terms.
            int across = (Horizontal ? Height : Width) / 2;
            Func<int, int, int, int, Rectangle> rect = (along, acrossStart, length, thickness) => Horizontal
                ? new Rectangle(along, acrossStart, length, thickness)
                : new Rectangle(acrossStart, along, thickness, length);
            int min = ToPixel(_rangeMinimum);
            int max = ToPixel(_rangeMaximum);

            g.FillRectangle(SystemBrushes.ControlDark, rect(Inset, across - HeightOfBar / 2, Length, HeightOfBar));
            using (var inner = new SolidBrush(InnerColor))
            {
                // At least one pixel wide, so a range whose minimum equals its maximum still
                // shows.
                g.FillRectangle(inner, rect(min, across - HeightOfBar / 2, System.Math.Max(1, max - min), HeightOfBar));
            }
            // The DivisionNum > 0 test skips all ticks when it is zero or negative, which also
            // avoids dividing by zero. DivisionNum + 1 ticks are drawn, one at each end.
            for (int i = 0; i <= DivisionNum && DivisionNum > 0; i++)
            {
                // For example, with length 182 and 10 divisions, tick 3 sits at 9 + 546 / 10 = 63.
                int p = Inset + i * Length / DivisionNum;
                // Top draws ticks only on the near side (above, or left when vertical), Bottom
                // only on the far side, and Both on both. Ticks start just beyond half a mark from
                // the centre.
                if (ScaleOrientation != TopBottomOrientation.Bottom)
                {
                    g.FillRectangle(SystemBrushes.ControlText, rect(p, across - HeightOfMark / 2 - HeightOfTick, 1, HeightOfTick));
                }
                if (ScaleOrientation != TopBottomOrientation.Top)
                {
                    g.FillRectangle(SystemBrushes.ControlText, rect(p, across + HeightOfMark / 2, 1, HeightOfTick));
                }
            }
            foreach (int mark in new[] { min, max })
            {
                // Each mark is 4 pixels wide and centred on its value, and it is drawn grey when
                // the bar is disabled.
                g.FillRectangle(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, rect(mark - 2, across - HeightOfMark / 2, 4, HeightOfMark));
            }
            // Values are written at the control's edge, level with each mark, but only during a
            // drag unless AlwayShowValue is set.
            if (AlwayShowValue || _dragging != 0)
            {
                g.DrawString(_rangeMinimum.ToString(CultureInfo.CurrentCulture), Font, SystemBrushes.ControlText, Horizontal ? new Point(min, 0) : new Point(0, min));
                g.DrawString(_rangeMaximum.ToString(CultureInfo.CurrentCulture), Font, SystemBrushes.ControlText, Horizontal ? new Point(max, 0) : new Point(0, max));
            }
        }
    }
}
