/*
 * Connects a set of WinForms text boxes to a rectangle placed ahead of the viewer. UpdateDisplay
 * writes metric values into the boxes in the display unit, apply reads them back as metric fields,
 * and Rectangle builds a horizontal rectangle from those fields. Rectangle only sees values stored
 * by the last apply call, so edits in the boxes have no effect until apply runs. When the dynamic
 * check box is ticked, the rectangle's extent along y follows the distance to the next frame
 * scaled by the increase factor, instead of the fixed height.
 */
using Core.Utils.Interfaces;
using Core.Utils.Units;
using Core.Visualizers.OrthoProjection.interfaces;
using System;
using System.Windows.Forms;

namespace Core.Visualizers.OrthoProjection.entities
{
    public class GeometryFromControlSettings
    {
        private TextBox _tbDist;
        private TextBox _tbWidth;
        private TextBox _tbHeight;
        private TextBox _tbShift;
        private TextBox _tbIncrease;
        private GroupBox _box;
        private Control _ctrl;
        private CheckBox _dynamic;
        /// <summary>
        /// Converts between the metric values kept here and the unit shown in the text boxes.
        /// </summary>
        private readonly IUnitDisplay _unitsDisplay = UnitDisplayProvider.Default();

        private RectangleDescription _rectangle;

        /// <summary>
        /// Metric values stored by apply. They stay 0 until apply is first called, which gives a
        /// rectangle of zero size.
        /// </summary>
        double _distance;
        double _width;
        double _height;
        double _shift;
        double _increase;

        public GeometryFromControlSettings(Control ctrl, TextBox tbDist, TextBox tbShift, TextBox tbWidth, TextBox tbHeight, TextBox tbIncrease, GroupBox box, CheckBox dynamic)
        {
            _tbDist = tbDist;
            _tbWidth = tbWidth;
            _tbHeight = tbHeight;
            _tbShift = tbShift;
            _tbIncrease = tbIncrease;
            _ctrl = ctrl;
            _box = box;
            _dynamic = dynamic;
        }

        public void UpdateDisplay(double dist, double shift, double width, double height, double increase)
        {
            // Controls may only be changed on their UI thread, so calls from other threads are
            // passed to it with Invoke, which waits until the update has run.
            if (_ctrl.InvokeRequired)
            {
                _ctrl.Invoke((Action)(() => UpdateDisplay(dist, shift, width, height, increase)));
                return;
            }
            _box.Text = "Geometry (" + _unitsDisplay.SISymbol + ")";
            _tbDist.Text = _unitsDisplay.Transform(dist).ToString();
            _tbHeight.Text = _unitsDisplay.Transform(height).ToString();
            _tbWidth.Text = _unitsDisplay.Transform(width).ToString();
            _tbShift.Text = _unitsDisplay.Transform(shift).ToString();
            _tbIncrease.Text = _unitsDisplay.Transform(increase).ToString();
        }

        public void apply()
        {
            _distance = FromTextBox(_tbDist);
            _height = FromTextBox(_tbHeight);
            _width = FromTextBox(_tbWidth);
            _shift = FromTextBox(_tbShift);
            _increase = FromTextBox(_tbIncrease);
        }

        private double FromTextBox(TextBox bx)
        {
            try
            {
                // double.Parse uses the current culture, so the decimal separator the user types
                // must match it.
                var txt = double.Parse(bx.Text);
                return _unitsDisplay.ToMetric(txt);
            }
            catch (Exception)
            {
                // Text that does not parse is replaced by 1 and parsed again, so a bad entry
                // becomes 1 in display units, which the recursive call then converts to metric.
                bx.Text = "1";
                return FromTextBox(bx);
            }
        }

        public IRectangleDescription Rectangle(double distanceToNextFrame, double altitude)
        {
            RectangleDescription rect = null;
            // In dynamic mode a distance to the next frame of 4 m and an increase of 1.5 give a
            // rectangle 6 m long along y. Otherwise the fixed height from the text box is used.
            if (_dynamic.Checked)
                rect = Rectangle(distanceToNextFrame * _increase);
            else
                rect = Rectangle();

            // The z set by the helpers is replaced by the caller's altitude.
            rect.z = altitude;
            return rect;
        }

        private RectangleDescription Rectangle()
        {
            // Centres the rectangle on x = 0 and moves it sideways by the shift: width 4 and shift
            // 1 give x from -1 to 3. y starts at the configured distance.
            var x = -_width / 2 + _shift;
            var y = _distance;
            return Rectangle(x, y, 0, _width, _height);
        }

        private RectangleDescription Rectangle(double height)
        {            
            var x = -_width / 2 + _shift;
            var y = _distance;
            return Rectangle(x, y, 0, _width, height);

        }

        private RectangleDescription Rectangle(double x, double y, double z, double width, double height)
        {
            return new RectangleDescription
            {
                Type = RectangleDescriptionType.HORIZONTAL,
                x = x,
                y = y,
                z = z,
                width = width,
                height = height
            };
        }

    }
}
