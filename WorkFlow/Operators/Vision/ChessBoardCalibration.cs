/*
 * Feeds grayscale frames from one selected camera into a chessboard calibration form, and writes
 * the resulting intrinsic matrix and distortion coefficients back into the camera server
 * configuration. Init queues packets whose data type is "LordeTec" or "List<Pair<int, LordeTec>>"
 * and marks the operator ready, and it releases packets of other types. Work reads the latest
 * queued packet, records every camera id it sees for the form's selector, and sends the frame
 * matching the form's CameraID to the form. The form calls Save back with a calibration result, so
 * CameraServerConfig and RecordingLocation must be set before that happens.
 */
using System;
using Core.Utils.Types;
using Emgu.CV.Structure;
using Emgu.CV;
using WorkFlow.Interfaces;
using System.Drawing;
using WorkFlow.Operators.BaseOperators;
using Core.Utils.ExtensionsMethods.LordeTec;
using Telviren.Vision.CameraCalibration;
using System.IO;
using Core.Models.Types;
using System.Collections.Generic;
using System.Linq;
using GeneralMatrix = Telviren.SDK.Data.Types.GeneralMatrix;

namespace WorkFlow.Operators.Vision
{
    public class ChessBoardCalibration : BaseOperator, IDisposable
    {
        /// <summary>
        /// The form is shown at once, starts on camera 1, and gets Save as its callback through
        /// SaveFromObneNex.
        /// </summary>
        public ChessBoardCalibration()
        {
            _calibWindow = new ChessBoardCalibrationForm();
            _cams = new HashSet<int>();
            _calibWindow.Show();
            _calibWindow.CameraID = 1;
            _calibWindow.SaveFromObneNex = new Action<CalibrateChessBoards>(this.Save);
        }
        private CameraServerConfiguration _cameraServerConfiguration;
        private ChessBoardCalibrationForm _calibWindow;

        /// <summary>
        /// Camera ids seen so far across incoming frame lists; ids are only added, never removed.
        /// </summary>
        private HashSet<int> _cams;
        public CameraServerConfiguration CameraServerConfig
        {
            get
            {
                return _cameraServerConfiguration;
            }
            set
            {
                // Assigning a configuration also pushes it into the form.
                _cameraServerConfiguration = value;
                _calibWindow.CameraServerConfig(_cameraServerConfiguration);
            }
        }

        public String RecordingLocation { get; set; }

        public override void Init(IPacket p)
        {
            if (p == null || p.Data() == null)
                return;
            switch (p.DataType())
            {
                // A lone "LordeTec" packet makes the operator ready, but Work acts only on the
                // list type and falls to its default case for this one.
                case ("LordeTec"):
                    {
                        PacketList.Add(p);
                        Ready();
                        break;
                    }
                case ("List<Pair<int, LordeTec>>"):
                    {
                        PacketList.Add(p);
                        Ready();
                        break;
                    }
                default:
                    {
                        // Packets of any other type are released instead of queued.
                        p.Release();
                        break;
                    }
            }
        }

        public void Save(CalibrateChessBoards ccb)
        {
            var directory = new System.IO.DirectoryInfo(RecordingLocation);
            // If the recording directory does not exist, Save writes nothing.
            if (directory.Exists)
            {
                var directory2 = new System.IO.DirectoryInfo(System.IO.Path.Combine(RecordingLocation, CalibrateChessBoard.CHESSBOARD_BACKUP_DIR));
                if (!directory2.Exists)
                {
                    directory2.Create();
                }
                // The backup name is the configuration name, an underscore and a 17-digit
                // timestamp down to milliseconds, so each save makes a new backup.
                CameraServerConfiguration.SimpleSave(this.CameraServerConfig, directory2.FullName, this.CameraServerConfig.Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));//This creates a timestamped version of the incoming file.
                // Gathers windows from every camera server whose StreamIndex equals the camera
                // selected in the form.
                List<CameraWindow> cameraWindowacking = new List<CameraWindow>();
                foreach (var cameraServerer in CameraServerConfig.CameraServers)
                {
                    foreach (var camerawindow in cameraServerer.CameraWindowConfiguration.CameraWindows)
                    {
                        if (camerawindow.StreamIndex == _calibWindow.CameraID)
                        {
                            cameraWindowacking.Add(camerawindow);
                        }
                    }
                }                
                // Results are stored only when exactly one window matches; with zero or several
                // matches only the backup is written.
                if (cameraWindowacking.Count == 1)
                {
                    GeneralMatrix intrinsics = MatrixToGeneralMatrix(ccb.Intrinsic().IntrinsicMatrix);
                    GeneralMatrix distortion = MatrixToGeneralMatrix(ccb.Intrinsic().DistortionCoeffs);
                    cameraWindowacking[0].DistortionCoeffs = distortion;
                    cameraWindowacking[0].IntrinsicMatrix = intrinsics;
 
                    // Each successful calibration rewrites calibrated.hsf in the recording
                    // location.
                    CameraServerConfiguration.SimpleSave(this.CameraServerConfig, RecordingLocation, "calibrated.hsf");
                }
            }
        }
        /// <summary>
        /// Copies element by element into a GeneralMatrix of the same size, so a 3x3 intrinsic
        /// matrix takes nine SetElement calls; GetValue returns object, hence the cast.
        /// </summary>
        private GeneralMatrix MatrixToGeneralMatrix(Emgu.CV.Matrix<double> input)
        {
            var mcvMat = input.MCvMat;
            GeneralMatrix output = new GeneralMatrix(mcvMat.rows, mcvMat.cols);
            for (int i = 0; i != mcvMat.rows; i++)
            {
                for (int j = 0; j != mcvMat.cols; j++)
                {
                    output.SetElement(i, j, (double)input.Data.GetValue(i, j));
                }
            }
            return output;

        }
        public override void Work()
        {
            // Only the most recently queued packet is examined.
            switch (PacketList.Last().DataType())
            {
                case ("List<Pair<int, LordeTec>>"):
                    {
                        var images = PacketList.Last().Data() as List<Pair<int, LordeTec>>;

                        foreach (var cam in images)
                        {
                            // The form's camera list is refreshed only when a new id appears.
                            if(!_cams.Contains(cam.first))
                            {
                                _cams.Add(cam.first);
                                _calibWindow.SetCamsToSelect(_cams.ToList());
                            }
                        }
                        //aim.first = CameraID
                        Pair<int, LordeTec> aim = images?.Where(CAM => CAM.first == _calibWindow.CameraID).FirstOrDefault();
                        // FirstOrDefault gives null when no pair has the selected id, for example
                        // CameraID 1 while the list holds only cameras 2 and 3.
                        if (aim != null) //protect against null values
                        {
                            using (var bitmap = aim.second.EmguBitmap() as Bitmap)
                            {
                                // The frame goes through an 8-bit BGR image into grayscale, and
                                // the color image is disposed once converted; the form receives
                                // the grayscale one.
                                Image<Bgr, byte> color = new Image<Bgr, byte>(bitmap);
                                Image<Gray, byte> grey = color.Convert<Gray, byte>();
                                color.Dispose();
                                _calibWindow.Input(grey);
                                bitmap.Dispose();
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// No output packet is produced; calibration results leave only through Save.
        /// </summary>
        public override IPacket Result()
        {
            return null;
        }
        public void Dispose()
        {
        }
    }
}
