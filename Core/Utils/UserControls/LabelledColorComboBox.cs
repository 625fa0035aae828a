using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A named colour choice with a transparency from 0 (opaque) to 1 (invisible).
    /// </summary>
    public class LabelledColorComboBox : UserControl
    {
        public delegate void ColorChangedDelegate(object sender);

        private static readonly Color[] Colors = { Color.White, Color.Black, Color.Red, Color.Orange, Color.Yellow, Color.LightGreen, Color.Green, Color.Cyan, Color.Blue, Color.Magenta };

        private readonly Label _label = new Label { Dock = DockStyle.Left, Width = 60, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ComboBox _colors = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown _transparency = new NumericUpDown { Dock = DockStyle.Right, Width = 55, Minimum = 0, Maximum = 1, DecimalPlaces = 2, Increment = 0.05M };

        public LabelledColorComboBox()
        {
            Height = 26;
            Width = 220;
            Controls.Add(_colors);
            Controls.Add(_label);
            Controls.Add(_transparency);
            _colors.SelectedIndexChanged += (s, e) => OnColorChanged();
            _transparency.ValueChanged += (s, e) => OnColorChanged();
        }

        public event ColorChangedDelegate ColorChanged;

        /// <summary>
        /// The size set: a ToolStripControlHost takes the preferred size, which Mono otherwise
        /// makes from the docked children alone (the label's and the number box's widths).
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        /// <summary>
        /// Sets the name, the colour chosen at first and its transparency.
        /// </summary>
        public void Init(string label, Color color, decimal transparency)
        {
            _label.Text = label;
            _colors.Items.Clear();
            foreach (Color c in Colors)
                _colors.Items.Add(c.Name);
            if (!_colors.Items.Contains(color.Name))
                _colors.Items.Add(color.Name);
            _colors.SelectedItem = color.Name;
            _transparency.Value = System.Math.Max(0, System.Math.Min(1, transparency));
        }

        /// <summary>The chosen colour with its transparency as alpha.</summary>
        public Color SelectedColorWithAlpha
        {
            get
            {
                Color color = Color.FromName((string)_colors.SelectedItem ?? "White");
                return Color.FromArgb((int)System.Math.Round((1 - _transparency.Value) * 255), color);
            }
        }

        private void OnColorChanged()
        {
            if (ColorChanged != null)
                ColorChanged(this);
        }
    }
}
