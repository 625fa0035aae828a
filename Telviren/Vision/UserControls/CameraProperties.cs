/*
 * Edits each camera's intrinsic matrix and distortion coefficients taken from a camera server
 * configuration. CameraServerConfig stores the configuration and copies every camera window's
 * matrices into _data, keyed by stream index, then lists those keys in the combo box. Picking a
 * camera clears the text boxes and shows its matrices. The small Save button parses the boxes back
 * into the selected camera's entry. Save CameraConfiguration writes every entry back into the
 * configuration's windows and saves it to Path/Filename, or to a file picked in a dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.Types;
using GeneralMatrix = Telviren.SDK.Data.Types.GeneralMatrix;

namespace Telviren.Vision.UserControls
{
    public partial class CameraProperties : UserControl
    {
        /// <summary>
        /// Working values for one camera, held between the configuration and the text boxes.
        /// </summary>
        class InternalData
        {
            public int CamId;
            public GeneralMatrix Intrinsic;
            public GeneralMatrix DistCoef;
            public double FocalLength;
        }

        CameraServerConfiguration _cameraServerConfig;
        /// <summary>
        /// Filled with Add, so a StreamIndex repeated across servers, or a second call to
        /// CameraServerConfig, throws ArgumentException out of ProcessCSC.
        /// </summary>
        Dictionary<int, InternalData> _data;
        /// <summary>
        /// Nine boxes in row-major order: the box for row r and column c sits at index r*3+c.
        /// UpdateIntrinsic and LoadMatrix both rely on this order.
        /// </summary>
        List<TextBox> _intrinsicView;
        /// <summary>
        /// Eight boxes, one per coefficient row 0..7.
        /// </summary>
        List<TextBox> _distortView;
        /// <summary>
        /// Stream index of the shown camera; buttonSaveCam_Click writes into this entry, and it
        /// stays 0 until a camera is selected.
        /// </summary>
        int _camId;
        string _fileLocation;

        public void CameraServerConfig(CameraServerConfiguration csc)
        {
            // A null argument fails this test and is ignored without a message.
            if (csc is CameraServerConfiguration)
            {
                _cameraServerConfig = csc;
                Status("Recieved Correct CameraConfiguration");
                ProcessCSC();
            }
        }
        public string Path { get; set; }
        public string Filename { get; set; }
        /// <summary>
        /// An unknown id throws KeyNotFoundException, which is caught and written to the message
        /// box. The text boxes keep their old values until the camera is selected again.
        /// </summary>
        public void Intrinsic(int id, GeneralMatrix m)
        {
            try
            {
                _data[id].Intrinsic = m;
            }
            catch (Exception e)
            {
                Status(e.ToString());
            }
        }
        public void DistortionCoef(int id, GeneralMatrix m)
        {
            try
            {
                _data[id].DistCoef = m;
            }
            catch (Exception e)
            {
                Status(e.ToString());
            }
        }
        public CameraProperties()
        {
            // InitializeComponent must run first, since CreateView adds the designer's text boxes
            // to the lists.
            InitializeComponent();

            _data = new Dictionary<int, InternalData>();

            _intrinsicView = new List<TextBox>();
            _distortView = new List<TextBox>();

            CreateView();
        }

        void ProcessCSC()
        {
            try
            {
                foreach (var cameraserver in _cameraServerConfig.CameraServers)
                {
                    foreach (var window in cameraserver.CameraWindowConfiguration.CameraWindows)
                    {
                        InternalData i = new InternalData();
                        i.CamId = window.StreamIndex;
                        i.DistCoef = window.DistortionCoeffs;
                        i.Intrinsic = window.IntrinsicMatrix;
                        _data.Add(i.CamId, i);

                    }
                }
                UpdateCamList(_data.Keys.ToList());
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// When called off the UI thread, posts itself with BeginInvoke and returns at once, so the
        /// message appears later on the UI thread.
        /// </summary>
        void Status(string msg)
        {
            if (textBoxMessages.InvokeRequired)
            {
                MethodInvoker me = () => { Status(msg); };
                BeginInvoke(me);
                return;
            }
            textBoxMessages.AppendText(msg + Environment.NewLine);
        }

        /// <summary>
        /// Marshals to the UI thread the same way Status does.
        /// </summary>
        void UpdateCamList(List<int> cams)
        {
            if (comboBoxSelectCam.InvokeRequired)
            {
                MethodInvoker me = () => { UpdateCamList(cams); };
                BeginInvoke(me);
                return;
            }
            comboBoxSelectCam.DataSource = cams;
        }

        /// <summary>
        /// An id missing from _data throws KeyNotFoundException; the selection handler catches it.
        /// </summary>
        void UpdateCamId(int id)
        {
            _camId = id;
            Update(_data[id]);
        }

        /// <summary>
        /// A null matrix is skipped, so its boxes stay blank after Clear.
        /// </summary>
        void Update(InternalData data)
        {
            if (data.Intrinsic is GeneralMatrix)
            {
                UpdateIntrinsic(data.Intrinsic);
            }
            if (data.DistCoef is GeneralMatrix)
            {
                UpdateDistCoef(data.DistCoef);
            }
        }

        /// <summary>
        /// Element (1,2) goes to index 1*3+2 = 5, which is textBox_in_23. A matrix larger than 3x3
        /// would index past the nine boxes.
        /// </summary>
        void UpdateIntrinsic(GeneralMatrix matrix)
        {
            for (int i = 0; i != matrix.RowDimension; i++)
            {
                for (int j = 0; j != matrix.ColumnDimension; j++)
                {
                    int index = i * matrix.ColumnDimension + j;
                    _intrinsicView[index].Text = matrix.GetElement(i, j).ToString();
                }
            }
        }
        /// <summary>
        /// Reads only column 0. A 5x1 matrix fills boxes 1 to 5 and leaves boxes 6 to 8 blank.
        /// </summary>
        void UpdateDistCoef(GeneralMatrix matrix)
        {
            for (int i = 0; i != matrix.RowDimension; i++)
            {
                _distortView[i].Text = matrix.GetElement(i, 0).ToString();
            }
        }

        /// <summary>
        /// Unparsable or empty text becomes 0 and logs the row and column. For example, a blank
        /// textBox_di_6 logs "Parse error at 5,0 inserting 0". double.TryParse uses the current
        /// culture's number format.
        /// </summary>
        GeneralMatrix LoadMatrix(List<TextBox> textboxes, int rows, int cols)
        {
            GeneralMatrix m = new GeneralMatrix(rows, cols);
            for (int i = 0; i != m.RowDimension; i++)
            {
                for (int j = 0; j != m.ColumnDimension; j++)
                {
                    int index = i * m.ColumnDimension + j;
                    double dummy = 0;
                    if (!double.TryParse(textboxes[index].Text, out dummy))
                    {
                        Status("Parse error at " + i + "," + j + " inserting 0");
                    }
                    m.SetElement(i, j, dummy);
                }
            }
            return m;
        }

        void CreateView()
        {
            _intrinsicView.Add(textBox_in_11);
            _intrinsicView.Add(textBox_in_12);
            _intrinsicView.Add(textBox_in_13);
            _intrinsicView.Add(textBox_in_21);
            _intrinsicView.Add(textBox_in_22);
            _intrinsicView.Add(textBox_in_23);
            _intrinsicView.Add(textBox_in_31);
            _intrinsicView.Add(textBox_in_32);
            _intrinsicView.Add(textBox_in_33);

            _distortView.Add(textBox_di_1);
            _distortView.Add(textBox_di_2);
            _distortView.Add(textBox_di_3);
            _distortView.Add(textBox_di_4);
            _distortView.Add(textBox_di_5);
            _distortView.Add(textBox_di_6);
            _distortView.Add(textBox_di_7);
            _distortView.Add(textBox_di_8);
        }

        void Clear()
        {
            foreach (TextBox textbox in _intrinsicView)
            {
                textbox.Text = "";
            }
            foreach (TextBox textbox in _distortView)
            {
                textbox.Text = "";
            }
        }

        private void comboBoxSelectCam_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With no selection, SelectedItem is null and the unboxing cast throws; the catch
                // below writes it to the message box.
                int i = (int)(sender as ComboBox).SelectedItem;
                Clear();
                UpdateCamId(i);

            }
            catch (Exception e1)
            {
                Status(e1.ToString());
            }
        }

        private void buttonSaveCameraConfig_Click(object sender, EventArgs e)
        {
            // Order matters: the edits held in _data must be copied into the configuration before
            // it is saved.
            UpdateCameraConfig();
            SaveCameraConfig();
        }

        void SaveCameraConfig()
        {
            // Both properties must be set to skip the dialog.
            if (Path != null && Filename != null)
            {
                CameraServerConfiguration.Save(_cameraServerConfig, Path, Filename);
            }
            else
            {
                FileInfo location;
                if (RequestLocation(out location))
                {
                    CameraServerConfiguration.Save(_cameraServerConfig, location.Directory.FullName, location.Name);

                }
            }

        }

        bool RequestLocation(out FileInfo location)
        {
            // An open-file dialog accepts only an existing file by default, so the save target has
            // to be a file that already exists.
            OpenFileDialog f = new OpenFileDialog();
            f.RestoreDirectory = true;
            location = null;
            if (f.ShowDialog() == DialogResult.OK)
            {
                location = new FileInfo(f.FileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// A window whose StreamIndex is missing from _data throws and stops the loop. Windows
        /// handled before that keep their new values. Null matrices leave a window's current value
        /// in place.
        /// </summary>
        void UpdateCameraConfig()
        {
            try
            {
                foreach (var cameraserver in _cameraServerConfig.CameraServers)
                {
                    foreach (var window in cameraserver.CameraWindowConfiguration.CameraWindows)
                    {
                        InternalData i = _data[window.StreamIndex];
                        if (i.DistCoef != null)
                        {
                            window.DistortionCoeffs = i.DistCoef;
                        }
                        if (i.Intrinsic != null)
                        {
                            window.IntrinsicMatrix = i.Intrinsic;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Status(e.ToString());
            }
        }

        private void buttonSaveCam_Click(object sender, EventArgs e)
        {
            try
            {
                // Changes only this camera's entry; the configuration itself is updated when Save
                // CameraConfiguration is clicked.
                InternalData data = _data[_camId];
                data.Intrinsic = LoadMatrix(_intrinsicView, 3, 3);
                // Always read as 8x1, so a shorter stored vector is replaced by eight values, with
                // 0 for each blank box.
                data.DistCoef = LoadMatrix(_distortView, 8, 1);

            }
            catch (Exception e1)
            {
                Status(e1.ToString());
            }
        }
    }
}
