/*
 * Shows a camera's name and sensor for editing and builds a fresh CameraInfo from them on request.
 * The caller fills the sensor list with SetSensorInfos and the size table with SetSensorSizeInfos,
 * then calls SetCameraInfo, which selects the listed sensor whose Name equals the camera's
 * SensorInfoName. SetCameraInfo must come after SetSensorInfos, or there is nothing to select.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// Edits a camera: its name and the sensor it has. OK gives a new CameraInfo for the chosen
    /// sensor, with the sensor's size looked up by name.
    /// </summary>
    public class CameraInfoForm : Form
    {
        private readonly TextBox _name = new TextBox { Location = new Point(100, 8), Width = 150 };
        /// <summary>
        /// DropDownList keeps the user to the listed sensors, and DisplayMember shows each
        /// SensorInfo by its Name property.
        /// </summary>
        private readonly ComboBox _sensor = new ComboBox { Location = new Point(100, 36), Width = 150, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name" };
        /// <summary>
        /// Starts empty, so GetSelectedCameraInfo can search it before SetSensorSizeInfos is
        /// called; the lookup then finds nothing.
        /// </summary>
        private List<SensorSizeInfo> _sensorSizeInfos = new List<SensorSizeInfo>();

        public CameraInfoForm()
        {
            Text = "Camera configuration";
            ClientSize = new Size(260, 100);
            Controls.Add(new Label { Text = "Name", Location = new Point(8, 10), AutoSize = true });
            Controls.Add(new Label { Text = "Sensor", Location = new Point(8, 38), AutoSize = true });
            Controls.Add(_name);
            Controls.Add(_sensor);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 68) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(172, 68) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void SetSensorInfos(List<SensorInfo> sensorInfos)
        {
            _sensor.Items.Clear();
            _sensor.Items.AddRange(sensorInfos.ToArray());
        }

        public void SetSensorSizeInfos(List<SensorSizeInfo> sensorSizeInfos)
        {
            _sensorSizeInfos = sensorSizeInfos;
        }

        public void SetCameraInfo(CameraInfo cameraInfo)
        {
            _name.Text = cameraInfo.Name;
            // When no listed sensor has the matching name, FirstOrDefault gives null and the
            // selection is cleared.
            _sensor.SelectedItem = _sensor.Items.Cast<SensorInfo>().FirstOrDefault(s => s.Name == cameraInfo.SensorInfoName);
        }

        public CameraInfo GetSelectedCameraInfo()
        {
            var sensor = _sensor.SelectedItem as SensorInfo;
            // Sets SensorSizeInfo on the listed SensorInfo object itself, so the size stays with
            // that sensor for later calls. A size that is already present is kept as it is.
            if (sensor != null && sensor.SensorSizeInfo == null)
                sensor.SensorSizeInfo = _sensorSizeInfos.FirstOrDefault(s => s.Name == sensor.SensorSizeInfoName);
            return new CameraInfo { Name = _name.Text, SensorInfoName = sensor == null ? null : sensor.Name, SensorInfo = sensor };
        }
    }
}
