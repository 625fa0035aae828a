using System;
using System.Globalization;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A track bar with its name and value beside it, for a decimal value from a minimum to a
    /// maximum in fixed steps.
    /// </summary>
    public class LabelledTrackBar : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Left, Width = 80, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly Label _valueLabel = new Label { Dock = DockStyle.Right, Width = 55, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        private readonly TrackBar _trackBar = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None };
        private decimal _minimum;
        private decimal _step = 1;

        public LabelledTrackBar()
        {
            Height = 30;
            Width = 240;
            Controls.Add(_trackBar);
            Controls.Add(_label);
            Controls.Add(_valueLabel);
            _trackBar.ValueChanged += (s, e) => ShowValue();
            _trackBar.Scroll += (s, e) =>
            {
                if (ValueChanged != null)
                    ValueChanged(this, EventArgs.Empty);
            };
        }

        /// <summary>
        /// Raised when the user moves the slider, not when <see cref="Value"/> is set.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// The size set: a ToolStripControlHost takes the preferred size, which Mono otherwise
        /// makes from the docked children alone (the labels' widths and no height).
        /// </summary>
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            return Size;
        }

        /// <summary>
        /// Sets the name, the range from <paramref name="minimum"/> to <paramref name="maximum"/>
        /// in steps of <paramref name="step"/>, and the value (kept within the range).
        /// </summary>
        public void Init(string label, decimal value, decimal minimum, decimal maximum, decimal step)
        {
            _label.Text = label;
            _minimum = minimum;
            _step = step;
            _trackBar.Minimum = 0;
            _trackBar.Maximum = (int)System.Math.Round((maximum - minimum) / step);
            Value = value;
            ShowValue();
        }

        public decimal Value
        {
            get { return _minimum + _trackBar.Value * _step; }
            set { _trackBar.Value = System.Math.Max(_trackBar.Minimum, System.Math.Min(_trackBar.Maximum, (int)System.Math.Round((value - _minimum) / _step))); }
        }

        private void ShowValue()
        {
            _valueLabel.Text = Value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
