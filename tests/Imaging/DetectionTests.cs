using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using Core.Utils.Recognition;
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

        /// <summary>
        /// A board of 10 x 7 unit squares (9 x 6 inner corners) turned <paramref name="tiltX"/>
        /// degrees about the horizontal and <paramref name="tiltY"/> about the vertical axis
        /// through its centre, 14 units in front of a 640 x 480 camera with focal length 600 and
        /// principal point (320, 240).
        /// </summary>
        private static Bitmap Chessboard(double tiltX, double tiltY)
        {
            double a = tiltX * Math.PI / 180, b = tiltY * Math.PI / 180;
            Func<double, double, PointF> project = (x, y) =>
            {
                x -= 5;
                y -= 3.5;
                double z = -x * Math.Sin(b);
                x *= Math.Cos(b);
                double depth = y * Math.Sin(a) + z * Math.Cos(a) + 14;
                y = y * Math.Cos(a) - z * Math.Sin(a);
                return new PointF((float)(600 * x / depth + 320), (float)(600 * y / depth + 240));
            };
            var bitmap = new Bitmap(640, 480);
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                for (int row = 0; row < 7; row++)
                    for (int col = row % 2; col < 10; col += 2)
                        g.FillPolygon(Brushes.Black, new[] { project(col, row), project(col + 1, row), project(col + 1, row + 1), project(col, row + 1) });
            }
            return bitmap;
        }

        [Fact]
        public void ChessboardCalibrationFindsTheCornersAndTheCameraOfBoardsAtSeveralPoses()
        {
            var poses = new[] { new[] { 0.0, 0 }, new[] { 25.0, 0 }, new[] { 0.0, 25 }, new[] { -20.0, 15 }, new[] { 15.0, -20 } };
            for (int i = 0; i < poses.Length; i++)
                using (var board = Chessboard(poses[i][0], poses[i][1]))
                    board.Save(Path.Combine(_dir, "board" + i + ".png"));
            using (var blank = new Bitmap(64, 48))
                blank.Save(Path.Combine(_dir, "blank.png"));
            var calibration = new CalibrateChessBoards { ChessBoardCols = 9, ChessBoardRows = 6 };

            Assert.False(calibration.Calibrate());
            Assert.False(calibration.Input(new DirectoryInfo(Path.Combine(_dir, "missing"))));
            Assert.True(calibration.Input(new DirectoryInfo(_dir)));

            // The blank picture is left out; the board seen straight on has its corner (1, 1)
            // where the camera sees it: 320 + 600 * -4 / 14, 240 + 600 * -2.5 / 14, less half a
            // pixel (pixel centres lie at .5 in the drawing, at whole numbers in the corners).
            Assert.Equal(5, calibration.Samples().Count);
            Assert.All(calibration.Samples(), board => Assert.Equal(54, board.CameraCorners().Length));
            Assert.Contains(calibration.Samples(), board => board.CameraCorners().Any(p => Math.Abs(p.X - 148.07) < 0.2 && Math.Abs(p.Y - 132.36) < 0.2));
            Assert.True(calibration.Calibrate());
            double[,] camera = calibration.Intrinsic().IntrinsicMatrix.Data;
            Assert.InRange(camera[0, 0], 594, 606);
            Assert.InRange(camera[1, 1], 594, 606);
            Assert.InRange(camera[0, 2], 316, 324);
            Assert.InRange(camera[1, 2], 236, 244);
        }

        [Fact]
        public void OpticalFlowFollowsTheCornersOfAnObjectFromOneFrameToTheNext()
        {
            // A cross in the middle of a 640 x 480 frame, and the next frame with it 6 pixels to
            // the right and 3 down.
            Func<int, int, Image<Bgr, byte>> frame = (dx, dy) =>
            {
                using (var bitmap = new Bitmap(640, 480))
                {
                    using (var g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.Gray);
                        g.FillRectangle(Brushes.White, 305 + dx, 230 + dy, 30, 10);
                        g.FillRectangle(Brushes.White, 315 + dx, 220 + dy, 10, 30);
                    }
                    return new Image<Bgr, byte>(bitmap);
                }
            };
            // The n-click renderer's tracker takes the corners in the 50 x 50 window in the middle.
            var type = typeof(Core.Views.OpenGL.LayerRenderers.NClickInMeterLayerRenderer).Assembly.GetType("Core.Views.OpenGL.LayerRenderers.OpticalFlowTracker");
            object tracker = Activator.CreateInstance(type, new object[] { null });
            type.GetMethod("Initialize").Invoke(tracker, new object[] { frame(0, 0) });
            var objects = (MultiObjectTrackerResult)type.GetProperty("TrackerResult").GetValue(tracker);

            MultiObjectTrackerResult followed = ObjectTracker.TrackObjectsOnline(frame(6, 3), frame(0, 0), objects);

            // The corners of the cross are each found again where it moved.
            Assert.True(followed.ObjectResults.Count >= 4, followed.ObjectResults.Count + " corners");
            foreach (var result in followed.ObjectResults)
            {
                PointF from = result.FrameResults[0].Location, to = result.FrameResults[1].Location;
                Assert.InRange(to.X - from.X, 5.5, 6.5);
                Assert.InRange(to.Y - from.Y, 2.5, 3.5);
                Assert.True(result.FrameResults[1].TrackError < 10);
            }
        }
    }
}
