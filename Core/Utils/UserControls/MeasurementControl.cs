using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Core.Utils.Types;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// The value of a measurement attribute with a toggle button: checking it asks the host for a
    /// measurement, unchecking it calls the measurement off. A supplied geometry gives the value:
    /// its length, its area or its height (the span of its Z values), after the attribute type.
    /// </summary>
    public class MeasurementControl : UserControl
    {
        private readonly AttributeType _type;
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill };
        private readonly CheckBox _measure = new CheckBox { Appearance = Appearance.Button, Text = "Measure", Dock = DockStyle.Right, Width = 70 };
        private double _value;

        public MeasurementControl(AttributeType type)
        {
            _type = type;
            Height = _text.Height;
            _text.Leave += (s, e) =>
            {
                double typed;
                if (double.TryParse(_text.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out typed))
                {
                    Value = typed;
                }
                else
                {
                    ShowValue();
                }
            };
            _measure.Click += (s, e) =>
            {
                if (_measure.Checked)
                {
                    if (MeasurementRequested != null)
                    {
                        MeasurementRequested(this, new MeasurementRequestedEventArgs(_type));
                    }
                }
                else if (MeasurementCancelled != null)
                {
                    MeasurementCancelled(this, EventArgs.Empty);
                }
            };
            Controls.Add(_text);
            Controls.Add(_measure);
            ShowValue();
        }

        public event EventHandler ValueChanged;

        public event EventHandler<MeasurementRequestedEventArgs> MeasurementRequested;

        public event EventHandler MeasurementCancelled;

        /// <summary>Whether a measurement is pending for this control.</summary>
        public bool Checked
        {
            get { return _measure.Checked; }
            set { _measure.Checked = value; }
        }

        /// <summary>The measured value; a change raises ValueChanged.</summary>
        public double Value
        {
            get { return _value; }
            set
            {
                bool changed = value != _value;
                _value = value;
                ShowValue();
                if (changed && ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Takes the value from the measured geometry.</summary>
        public void SupplyMeasurement(IGeometry geometry)
        {
            switch (_type)
            {
                case AttributeType.AreaMeasurement:
                    Value = geometry.Area;
                    break;
                case AttributeType.HeightMeasurement:
                    var z = geometry.Coordinates.Select(c => c.Z).Where(v => !double.IsNaN(v)).ToList();
                    Value = z.Count > 0 ? z.Max() - z.Min() : 0;
                    break;
                default:
                    Value = geometry.Length;
                    break;
            }
        }

        private void ShowValue()
        {
            _text.Text = _value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
