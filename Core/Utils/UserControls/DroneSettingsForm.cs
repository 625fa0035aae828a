/*
 * Collects three numbers from spinners and hands them out as floats after the dialog closes. The
 * values are limited only by the spinners' ranges.
 */
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Asks for the camera of a drone flight: its pitch and yaw in degrees and the flight
    /// altitude in metres.
    /// </summary>
    public class DroneSettingsForm : Form
    {
        /// <summary>
        /// Pitch runs from -90 to 90 and starts at -90, and yaw runs from -180 to 180 and starts at
        /// 0.
        /// </summary>
        private readonly NumericUpDown _pitch = Spinner(-90, 90, -90);
        private readonly NumericUpDown _yaw = Spinner(-180, 180, 0);
        /// <summary>
        /// Altitude runs from 0 to 10000 and starts at 50.
        /// </summary>
        private readonly NumericUpDown _altitude = Spinner(0, 10000, 50);

        public DroneSettingsForm()
        {
            Text = "Drone settings";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // With two columns the panel fills row by row, so each label lands left of its
            // spinner, and OK and Cancel share the last row.
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.Add(new Label { Text = "Camera pitch (°)", AutoSize = true });
            table.Controls.Add(_pitch);
            table.Controls.Add(new Label { Text = "Camera yaw (°)", AutoSize = true });
            table.Controls.Add(_yaw);
            table.Controls.Add(new Label { Text = "Altitude (m)", AutoSize = true });
            table.Controls.Add(_altitude);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            table.Controls.Add(ok);
            table.Controls.Add(cancel);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(260, 130);
        }

        public float CameraPitch
        {
            // The one-decimal spinner value is converted to the nearest float.
            get { return (float)_pitch.Value; }
        }

        public float CameraYaw
        {
            get { return (float)_yaw.Value; }
        }

        public float Altitude
        {
            get { return (float)_altitude.Value; }
        }

        private static NumericUpDown Spinner(int minimum, int maximum, int value)
        {
            // The initializer assigns in order, so Minimum and Maximum are set before Value. This
            // matters for a start such as -90, which lies below the default minimum of 0.
            return new NumericUpDown { Minimum = minimum, Maximum = maximum, Value = value, DecimalPlaces = 1 };
        }
    }
}
