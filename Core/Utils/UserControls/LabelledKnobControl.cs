/*
 * Wraps a KnobControl between two labels and forwards its range and value properties straight to
 * it. Whenever the knob's value changes, the lower label is refreshed and ValueChanged is raised
 * again with this control as sender, so handlers never see the inner knob.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A knob with its name above and its value below.
    /// </summary>
    public class LabelledKnobControl : UserControl
    {
        private readonly Label _label = new Label { Dock = DockStyle.Top, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label _valueLabel = new Label { Dock = DockStyle.Bottom, TextAlign = ContentAlignment.MiddleCenter };
        private readonly KnobControl _knob = new KnobControl { Dock = DockStyle.Fill };

        public LabelledKnobControl()
        {
            // The Fill control is added first so it docks last. The top and bottom labels added
            // after it take their edges, and the knob gets the space between.
            Controls.Add(_knob);
            Controls.Add(_label);
            Controls.Add(_valueLabel);
            _knob.ValueChanged += sender =>
            {
                ShowValue();
                if (ValueChanged != null)
                {
                    ValueChanged(this);
                }
            };
            // Shows the starting value once, because the handler only runs on later changes.
            ShowValue();
        }

        /// <summary>Raised with this control as sender when the knob's value changes.</summary>
        public event KnobControl.ValueChangedDelegate ValueChanged;

        /// <summary>The name shown above the knob.</summary>
        public string Label
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public decimal Minimum
        {
            get { return _knob.Minimum; }
            set { _knob.Minimum = value; }
        }

        public decimal Maximum
        {
            get { return _knob.Maximum; }
            set { _knob.Maximum = value; }
        }

        public decimal MouseResolution
        {
            get { return _knob.MouseResolution; }
            set { _knob.MouseResolution = value; }
        }

        public decimal TickSize
        {
            get { return _knob.TickSize; }
            set { _knob.TickSize = value; }
        }

        public decimal Value
        {
            get { return _knob.Value; }
            set { _knob.Value = value; }
        }

        /// <summary>Kept for the designer, which sets it; it has no effect.</summary>
        public int Testje { get; set; }

        private void ShowValue()
        {
            // Formatted in the user's culture, so 2.5 shows as 2,5 under a culture that uses a
            // decimal comma.
            _valueLabel.Text = _knob.Value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
