/*
 * Paints a round gauge by hand in OnPaint: first the base arc, then the major scale lines, then
 * the needle on top. Each scale line and the needle go through AngleOf, which turns a value into a
 * screen angle, and DrawRadial, which draws along that angle between two radii around Center.
 * Setting Value invalidates the control so the needle moves at the next paint; the other
 * properties are plain auto-properties, so a change to them shows only at the next repaint from
 * another cause, such as a resize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Core.UserControls.GaugeControl
{
    /// <summary>
    /// Round gauge: a base arc with major and minor scale lines and a needle that points at Value
    /// within MinValue..MaxValue. The arc starts at BaseArcStart degrees (0 is to the right,
    /// clockwise) and sweeps BaseArcSweep degrees, so a compass uses start -90 and sweep 360.
    /// Angles, radii and the centre are in pixels of the control.
    /// </summary>
    public class AGauge : Control
    {
        /// <summary>
        /// Gray is 0, so a gauge whose NeedleColor1 is never set draws a gray needle; NeedleColor
        /// maps each member to the color of the same name.
        /// </summary>
        public enum NeedleColorEnum
        {
            Gray = 0,
            Red = 1,
            Green = 2,
            Blue = 3,
            Yellow = 4,
            Violet = 5,
            Magenta = 6
        }

        private float _value;

        public AGauge()
        {
            // OptimizedDoubleBuffer with AllPaintingInWmPaint paints off-screen in one pass,
            // avoiding flicker when Value changes often; UserPaint hands all drawing to OnPaint,
            // and ResizeRedraw repaints the whole control after a size change.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BaseArcColor = Color.Gray;
            BaseArcRadius = 80;
            // These defaults give a 270-degree arc open at the bottom: it starts at 135 degrees
            // (down-left) and ends at 405, that is 45 degrees (down-right), so MinValue 0 sits
            // lower left, MaxValue 400 lower right and 200 straight up.
            BaseArcStart = 135;
            BaseArcSweep = 270;
            BaseArcWidth = 2;
            Center = new Point(100, 100);
            MaxValue = 400;
            ScaleLinesMajorColor = Color.Black;
            ScaleLinesMajorStepValue = 50;
            ScaleLinesMajorWidth = 2;
            NeedleColor2 = Color.DimGray;
            NeedleRadius = 80;
            NeedleWidth = 2;
        }

        /// <summary>
        /// The needle position; a value outside MinValue..MaxValue is kept and drawn at the
        /// nearest end of the scale. Setting it redraws the gauge.
        /// </summary>
        public float Value
        {
            get { return _value; }
            set
            {
                _value = value;
                Invalidate();
            }
        }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public Point Center { get; set; }

        public Color BaseArcColor { get; set; }
        public int BaseArcRadius { get; set; }
        public int BaseArcStart { get; set; }
        public int BaseArcSweep { get; set; }
        public int BaseArcWidth { get; set; }

        public byte Cap_Idx { get; set; }
        public Color[] CapColors { get; set; }
        public Point CapPosition { get; set; }
        public Point[] CapsPosition { get; set; }
        public string[] CapsText { get; set; }
        public string CapText { get; set; }

        public NeedleColorEnum NeedleColor1 { get; set; }
        public Color NeedleColor2 { get; set; }
        public int NeedleRadius { get; set; }
        public int NeedleType { get; set; }
        public int NeedleWidth { get; set; }

        public byte Range_Idx { get; set; }
        public Color RangeColor { get; set; }
        public bool RangeEnabled { get; set; }
        public float RangeStartValue { get; set; }
        public float RangeEndValue { get; set; }
        public int RangeInnerRadius { get; set; }
        public int RangeOuterRadius { get; set; }
        public Color[] RangesColor { get; set; }
        public bool[] RangesEnabled { get; set; }
        public float[] RangesStartValue { get; set; }
        public float[] RangesEndValue { get; set; }
        public int[] RangesInnerRadius { get; set; }
        public int[] RangesOuterRadius { get; set; }

        public Color ScaleLinesInterColor { get; set; }
        public int ScaleLinesInterInnerRadius { get; set; }
        public int ScaleLinesInterOuterRadius { get; set; }
        public int ScaleLinesInterWidth { get; set; }
        public Color ScaleLinesMajorColor { get; set; }
        public int ScaleLinesMajorInnerRadius { get; set; }
        public int ScaleLinesMajorOuterRadius { get; set; }
        public float ScaleLinesMajorStepValue { get; set; }
        public int ScaleLinesMajorWidth { get; set; }
        public Color ScaleLinesMinorColor { get; set; }
        public int ScaleLinesMinorInnerRadius { get; set; }
        public int ScaleLinesMinorNumOf { get; set; }
        public int ScaleLinesMinorOuterRadius { get; set; }
        public int ScaleLinesMinorWidth { get; set; }

        public Color ScaleNumbersColor { get; set; }
        public string ScaleNumbersFormat { get; set; }
        public int ScaleNumbersRadius { get; set; }
        public int ScaleNumbersRotation { get; set; }
        public int ScaleNumbersStartScaleLine { get; set; }
        public int ScaleNumbersStepScaleLines { get; set; }

        /// <summary>
        /// Screen angle in degrees of a value on the scale, clamped to the ends of the arc. With
        /// start -90, sweep 360 and range 0..359, the value 90 points to the right (0 degrees).
        /// </summary>
        public float AngleOf(float value)
        {
            // A zero range would divide by zero, so when MinValue equals MaxValue every value is
            // drawn at the start of the arc.
            float range = MaxValue - MinValue;
            float fraction = range == 0 ? 0 : (value - MinValue) / range;
            // With the defaults (0..400, start 135, sweep 270), value 100 gives fraction 0.25 and
            // angle 135 + 67.5 = 202.5; value 500 gives 1.25, clamped to 1, so the angle is 405.
            fraction = System.Math.Max(0, System.Math.Min(1, fraction));
            return BaseArcStart + fraction * BaseArcSweep;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The radius is capped by Center.X and Center.Y so the arc cannot pass the left or top
            // edge: with the defaults (radius 80, centre 100,100) it stays 80, while a centre of
            // (50,120) cuts it to 50.
            int arcRadius = System.Math.Min(BaseArcRadius, System.Math.Min(Center.X, Center.Y));
            using (var pen = new Pen(BaseArcColor, BaseArcWidth))
            {
                // DrawArc takes the bounding square of the circle and measures start and sweep
                // clockwise from the positive x axis, the same convention DrawRadial uses, so
                // lines and arc agree.
                g.DrawArc(pen, Center.X - arcRadius, Center.Y - arcRadius, 2 * arcRadius, 2 * arcRadius, BaseArcStart, BaseArcSweep);
            }

            // The step must be positive, otherwise the loop below would never pass MaxValue; a
            // step of 0 or less draws no major lines.
            if (ScaleLinesMajorStepValue > 0)
            {
                using (var pen = new Pen(ScaleLinesMajorColor, ScaleLinesMajorWidth))
                {
                    for (float v = MinValue; v <= MaxValue; v += ScaleLinesMajorStepValue)
                    {
                        DrawRadial(g, pen, AngleOf(v), ScaleLinesMajorInnerRadius, ScaleLinesMajorOuterRadius);
                    }
                }
            }

            // The pen is a third of NeedleWidth but at least 1 pixel: the default width 2 gives
            // 0.67, raised to 1, and a width of 9 gives 3.
            using (var pen = new Pen(NeedleColor(), System.Math.Max(1, NeedleWidth / 3f)))
            {
                pen.EndCap = LineCap.ArrowAnchor;
                // The needle runs from the centre out to NeedleRadius with the arrow at the outer
                // end; unlike the arc, its radius is not capped by Center.
                DrawRadial(g, pen, AngleOf(_value), 0, NeedleRadius);
            }
        }

        private Color NeedleColor()
        {
            switch (NeedleColor1)
            {
                case NeedleColorEnum.Red: return Color.Red;
                case NeedleColorEnum.Green: return Color.Green;
                case NeedleColorEnum.Blue: return Color.Blue;
                case NeedleColorEnum.Yellow: return Color.Yellow;
                case NeedleColorEnum.Violet: return Color.Violet;
                case NeedleColorEnum.Magenta: return Color.Magenta;
                default: return Color.Gray;
            }
        }

        private void DrawRadial(Graphics g, Pen pen, float angle, int inner, int outer)
        {
            // Screen y grows downward, so with x from cos and y from sin a growing angle turns
            // clockwise: 0 degrees points right and 90 points straight down.
            double rad = angle * System.Math.PI / 180.0;
            float cos = (float)System.Math.Cos(rad);
            float sin = (float)System.Math.Sin(rad);
            g.DrawLine(pen, Center.X + inner * cos, Center.Y + inner * sin, Center.X + outer * cos, Center.Y + outer * sin);
        }
    }
}
