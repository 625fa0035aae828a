using System;
using System.Globalization;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A track bar over a range of doubles, cut into 100 steps, with the value shown beside it.
    /// </summary>
    public class LabeledTrackBarControl : UserControl
    {
        private const int Steps = 100;
        private readonly Label _valueLabel = new Label { Dock = DockStyle.Right, Width = 50, TextAlign = System.Drawing.ContentAlignment.MiddleRight };
        private double _minimum;
        private double _maximum = 1;

        public LabeledTrackBarControl()
        {
            TrackBar = new TrackBar { Dock = DockStyle.Fill, Minimum = 0, Maximum = Steps, TickStyle = TickStyle.None };
            Controls.Add(TrackBar);
            Controls.Add(_valueLabel);
            TrackBar.ValueChanged += (s, e) => _valueLabel.Text = Value.ToString("0.##", CultureInfo.CurrentCulture);
        }

        /// <summary>The track bar itself; its ValueChanged tells of every move.</summary>
        public TrackBar TrackBar { get; private set; }

        public double Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        public double Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        /// <summary>The value, kept within Minimum and Maximum.</summary>
        public double Value
        {
            get { return _minimum + (_maximum - _minimum) * TrackBar.Value / Steps; }
            set { TrackBar.Value = System.Math.Max(0, System.Math.Min(Steps, (int)System.Math.Round((value - _minimum) / (_maximum - _minimum) * Steps))); }
        }
    }
}
