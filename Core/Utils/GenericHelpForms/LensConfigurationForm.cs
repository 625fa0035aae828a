/*
 * Edits a lens through a name box and three numeric fields laid out in rows by AddRow. The
 * LensInfo property works both ways: setting it copies a LensInfo into the controls, and reading
 * it builds a new object each time, so changes to a returned object never reach the form.
 */
using System.Drawing;
using System.Windows.Forms;
using Core.Models.Types;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// Edits a lens: name, focal length and the K1 and K2 distortion coefficients. OK gives a
    /// new LensInfo with the entered values.
    /// </summary>
    public class LensConfigurationForm : Form
    {
        private readonly TextBox _name = new TextBox();
        /// <summary>
        /// Instance field initializers may only call static members, which is why NewNumber is
        /// static.
        /// </summary>
        private readonly NumericUpDown _focalLength = NewNumber();
        private readonly NumericUpDown _k1 = NewNumber();
        private readonly NumericUpDown _k2 = NewNumber();

        public LensConfigurationForm()
        {
            Text = "Lens configuration";
            ClientSize = new Size(260, 160);
            AddRow("Name", _name, 0);
            AddRow("Focal length", _focalLength, 1);
            AddRow("K1", _k1, 2);
            AddRow("K2", _k2, 3);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 128) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(172, 128) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public LensInfo LensInfo
        {
            get
            {
                return new LensInfo
                {
                    Name = _name.Text,
                    FocalLength = (double)_focalLength.Value,
                    Distortion_K1 = (double)_k1.Value,
                    Distortion_K2 = (double)_k2.Value
                };
            }
            set
            {
                _name.Text = value.Name;
                // The doubles pass through decimal into controls limited to -1000..1000. A value
                // outside that range makes NumericUpDown throw ArgumentOutOfRangeException.
                _focalLength.Value = (decimal)value.FocalLength;
                _k1.Value = (decimal)value.Distortion_K1;
                _k2.Value = (decimal)value.Distortion_K2;
            }
        }

        private static NumericUpDown NewNumber()
        {
            // Shows and keeps four decimal places, e.g. 0.0125, and the arrows step by 0.01. The
            // same limits apply to focal length and both coefficients.
            return new NumericUpDown { DecimalPlaces = 4, Minimum = -1000, Maximum = 1000, Increment = 0.01m };
        }

        private void AddRow(string label, Control control, int row)
        {
            // Rows are 28 pixels apart, so row 2 puts its label at y 66 and its control at y 64.
            Controls.Add(new Label { Text = label, Location = new Point(8, 10 + row * 28), AutoSize = true });
            control.Location = new Point(100, 8 + row * 28);
            control.Width = 150;
            Controls.Add(control);
        }
    }
}
