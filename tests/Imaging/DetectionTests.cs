using System;
using System.Drawing;
using System.IO;
using Core.MachineLearning.Detection.FaceDetection;
using Core.Utils.Types;
using Emgu.CV;
using Emgu.CV.Structure;
using Telviren.Vision.CameraCalibration;
using Xunit;

namespace Tests.Imaging
{
    public class DetectionTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "detection-" + Guid.NewGuid().ToString("N"));

        public DetectionTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void FaceDetectionOfAFrameFindsNoFaceWithTheStandIn()
        {
            string cascade = Path.Combine(_dir, "haarcascade_frontalface.xml");
            File.WriteAllText(cascade, "<opencv_storage/>");
            var detector = new FaceDetector(cascade);
            var frame = new LordeTec { Width = 64, Height = 48, Stride = 64, Format = LordeTecFormat.Bgr, Data = new byte[64 * 48 * 3] };

            Assert.Empty(detector.Find(frame));
            Assert.Empty(detector.Find(new Image<Bgr, byte>(64, 48)));
        }

        [Fact]
        public void ChessboardCalibrationWithoutFoundBoardsKeepsNoSample()
        {
            using (var image = new Bitmap(40, 30))
            {
                image.Save(Path.Combine(_dir, "board.png"));
            }
            var calibration = new CalibrateChessBoards { ChessBoardCols = 7, ChessBoardRows = 5 };
            var board = new CalibrateChessBoard { ChessBoardCols = 7, ChessBoardRows = 5 };
            board.Input(new Image<Gray, byte>(40, 30));

            Assert.False(calibration.Input(new Image<Gray, byte>(40, 30)));
            Assert.True(calibration.Input(new DirectoryInfo(_dir)));
            Assert.False(calibration.Input(new DirectoryInfo(Path.Combine(_dir, "missing"))));
            Assert.Empty(calibration.Samples());
            Assert.False(calibration.Calibrate());
            Assert.Null(calibration.Intrinsic());
            Assert.False(board.Compute());
            Assert.NotEqual("Undefined Error", board.Error().Message);
            Assert.Equal(new Size(7, 5), board.PatternSize());
        }
    }
}
