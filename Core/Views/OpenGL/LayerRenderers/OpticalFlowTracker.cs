/*
 * Tracks one set of image features across frames. Initialize converts a frame to gray, finds
 * corners in a small centered window and seeds a MultiObjectTrackerResult with them as click
 * points in full-image coordinates. Frames arrive through CurrentImage, which moves the old
 * current frame into PreviousImage, so the tracker holds at most two images and disposes them on
 * replacement or Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Utils.Recognition;
using Core.Utils.Types;
using OpenTK;
using Emgu.CV;
using Emgu.CV.Structure;

namespace Core.Views.OpenGL.LayerRenderers
{
    class OpticalFlowTracker : List<OpticalFlowStep>, IDisposable
    {
        private OpticalFlowGroup _parent;
        private Image<Bgr, byte> _previousImage;
        private Image<Bgr, byte> _currentImage;

        public readonly Size SearchWindow = new Size(50, 50);

        public OpticalFlowTracker(OpticalFlowGroup parent)
        {
            _parent = parent;
        }

        public void Initialize(Image<Bgr, byte> image)
        {
            var imageGray = Core.Utils.Recognition.ObjectTracker.ConvertToGray(image);

            // Set ROI
            imageGray.ROI = new Rectangle(imageGray.Width / 2 - SearchWindow.Width / 2, imageGray.Height / 2 - SearchWindow.Height / 2, SearchWindow.Width, SearchWindow.Height);

            // Asks for up to 25 corners with quality level 0.05, at least 5 pixels apart, block
            // size 9; the gray image has one channel, so its corners are in pts1[0].
            var pts1 = imageGray.GoodFeaturesToTrack(25, 0.05, 5.0, 9);

            TrackerResult = new MultiObjectTrackerResult();

            var clickInfos = new List<ClickInfo>();
            foreach (var point in pts1[0])
            {
                var info = new ClickInfo();
                // Corner coordinates are relative to the ROI, so its offset is added back before
                // truncating to int.
                info.X = (int)(imageGray.ROI.X + point.X);
                info.Y = (int)(imageGray.ROI.Y + point.Y);
                info.Width = image.Width;
                info.Height = image.Height;
                clickInfos.Add(info);
            }
            TrackerResult.CreateInitialTrackerResultFromClickedObjects(clickInfos, image.Width, image.Height);

        }

        public int InitialNumberOfTrackers { get; set; }

        public PointF Mean { get; set; }
        public float VarXY { get; set; }
        public float stdError { get; set; }
        public double InitialYaw { get; set; }
        public double InitialPitch { get; set; }
        public Matrix4d InitialModelView { get; set; }
        public Matrix4d InitialProjection { get; set; }

        public MultiObjectTrackerResult TrackerResult { get; set; }

        public Image<Bgr, byte> PreviousImage
        {
            get { return _previousImage; }
            set
            {
                _previousImage?.Dispose();
                _previousImage = value;

            }
        }

        public Image<Bgr, byte> CurrentImage
        {
            get { return _currentImage; }
            set
            {
                // The outgoing current image moves to PreviousImage, whose setter disposes the
                // image held there before.
                PreviousImage = _currentImage;
                _currentImage = value;
            }
        }

        public void Dispose()
        {
            _previousImage?.Dispose();
            _currentImage?.Dispose();
        }
    }
}
