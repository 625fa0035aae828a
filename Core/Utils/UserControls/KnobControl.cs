using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A round knob for a decimal value between Minimum and Maximum. Dragging the mouse up or to
    /// the right raises the value by MouseResolution per pixel; the wheel steps by TickSize (or
    /// MouseResolution when TickSize is 0).
    /// </summary>
    public class KnobControl : UserControl
    {
        public delegate void ValueChangedDelegate(object sender);

        private decimal _value;
        private decimal _minimum;
        private decimal _maximum = 100;
        private Point? _dragStart;
        private decimal _dragValue;

        public KnobControl()
        {
            MouseResolution = 1;
            DoubleBuffered = true;
            Size = new Size(50, 50);
        }

        public event ValueChangedDelegate ValueChanged;

        public decimal Minimum
        {
            get { return _minimum; }
            set { _minimum = value; Value = _value; Invalidate(); }
        }

        public decimal Maximum
        {
            get { return _maximum; }
            set { _maximum = value; Value = _value; Invalidate(); }
        }

        /// <summary>The change of the value per pixel of mouse drag.</summary>
        public decimal MouseResolution { get; set; }

        /// <summary>The step of the mouse wheel.</summary>
        public decimal TickSize { get; set; }

        /// <summary>The value, held between Minimum and Maximum; a change raises ValueChanged.</summary>
        public decimal Value
        {
            get { return _value; }
            set
            {
                decimal v = System.Math.Max(_minimum, System.Math.Min(_maximum, value));
                if (v == _value)
                {
                    return;
                }
                _value = v;
                Invalidate();
                if (ValueChanged != null)
                {
                    ValueChanged(this);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _dragStart = e.Location;
            _dragValue = _value;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragStart != null)
            {
                int pixels = (e.X - _dragStart.Value.X) - (e.Y - _dragStart.Value.Y);
                Value = _dragValue + pixels * MouseResolution;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragStart = null;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Value += System.Math.Sign(e.Delta) * (TickSize > 0 ? TickSize : MouseResolution);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int d = System.Math.Min(Width, Height) - 2;
            if (d <= 0)
            {
                return;
            }
            var bounds = new Rectangle((Width - d) / 2, (Height - d) / 2, d, d);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.FillEllipse(SystemBrushes.ControlLight, bounds);
            e.Graphics.DrawEllipse(SystemPens.ControlDark, bounds);
            // The pointer turns over 270 degrees, from lower left (minimum) to lower right.
            double part = _maximum > _minimum ? (double)((_value - _minimum) / (_maximum - _minimum)) : 0;
            double angle = (135 + part * 270) * System.Math.PI / 180;
            var centre = new PointF(bounds.Left + d / 2f, bounds.Top + d / 2f);
            e.Graphics.DrawLine(SystemPens.ControlText, centre,
                new PointF(centre.X + (float)System.Math.Cos(angle) * d / 2.5f, centre.Y + (float)System.Math.Sin(angle) * d / 2.5f));
        }
    }
}
