using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using Telviren.Vision.CameraCalibration;

namespace WorkFlow.Operators.Vision
{
    /// <summary>
    /// Window of the chessboard calibration. The operator feeds it the gray frames of the camera
    /// chosen here; "Add frame" keeps the shown frame when its chessboard is found, and
    /// "Calibrate and save" computes the lens of the camera and hands it to SaveFromObneNex.
    /// </summary>
    public class ChessBoardCalibrationForm : Form
    {
        private readonly ComboBox _cameras = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly NumericUpDown _cols = new NumericUpDown { Dock = DockStyle.Top, Minimum = 3, Value = 9 };
        private readonly NumericUpDown _rows = new NumericUpDown { Dock = DockStyle.Top, Minimum = 3, Value = 6 };
        private readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly Label _status = new Label { Dock = DockStyle.Bottom };
        private readonly Button _add = new Button { Dock = DockStyle.Bottom, Text = "Add frame" };
        private readonly Button _calibrate = new Button { Dock = DockStyle.Bottom, Text = "Calibrate and save" };
        private CalibrateChessBoards _calibration = new CalibrateChessBoards();
        private Image<Gray, byte> _frame;

        public ChessBoardCalibrationForm()
        {
            Text = "Chessboard calibration";
            Controls.AddRange(new Control[] { _picture, _rows, _cols, _cameras, _status, _add, _calibrate });
            _cameras.SelectedIndexChanged += (s, e) => CameraID = (int)_cameras.SelectedItem;
            _add.Click += (s, e) => AddFrame();
            _calibrate.Click += (s, e) => CalibrateAndSave();
        }

        /// <summary>
        /// The camera (stream index) whose frames are calibrated.
        /// </summary>
        public int CameraID { get; set; }

        /// <summary>
        /// Called with the calibration once it has been computed.
        /// </summary>
        public Action<CalibrateChessBoards> SaveFromObneNex { get; set; }

        /// <summary>
        /// The configuration that the calibration is saved into; its name is shown in the title.
        /// </summary>
        public void CameraServerConfig(CameraServerConfiguration configuration)
        {
            Text = "Chessboard calibration" + (configuration != null ? " - " + configuration.Name : "");
        }

        /// <summary>
        /// The operator calls this and Input from the workflow's thread; they run on the window's.
        /// </summary>
        public void SetCamsToSelect(List<int> cams)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => SetCamsToSelect(cams)));
                return;
            }
            _cameras.Items.Clear();
            _cameras.Items.AddRange(cams.OrderBy(c => c).Cast<object>().ToArray());
            _cameras.SelectedItem = cams.Contains(CameraID) ? (object)CameraID : null;
        }

        /// <summary>
        /// Shows the latest frame of the chosen camera.
        /// </summary>
        public void Input(Image<Gray, byte> frame)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => Input(frame)));
                return;
            }
            _frame = frame;
            _picture.Image = frame.Bitmap;
        }

        private void AddFrame()
        {
            if (_frame == null)
            {
                return;
            }
            _calibration.ChessBoardCols = (int)_cols.Value;
            _calibration.ChessBoardRows = (int)_rows.Value;
            _status.Text = _calibration.Input(_frame)
                ? _calibration.Samples().Count + " frames with a chessboard"
                : "No chessboard found in this frame";
        }

        private void CalibrateAndSave()
        {
            if (!_calibration.Calibrate())
            {
                _status.Text = "Add frames with a chessboard first";
                return;
            }
            if (SaveFromObneNex != null)
            {
                SaveFromObneNex(_calibration);
            }
            _status.Text = "Calibration saved";
            _calibration = new CalibrateChessBoards();
        }
    }
}
