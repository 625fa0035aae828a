/*
 * Lets the user pick a spot in a panoramic view and turns one or more picked viewing directions
 * into a georeferenced feature on an edit layer. In Point mode, a mouse click is converted from
 * screen position to yaw and pitch, then into a 3D ray from the current camera position in
 * Earth-centred coordinates, and stored in the current NClick of PointNClicks. Calculate
 * intersects the stored rays of each point by least squares and writes the result through
 * AddFeatures. AutoTrack instead runs DoWork on a background worker, which follows the clicked
 * spot across later frames with optical flow, adding one ray per frame before intersecting them
 * the same way. Both paths end by resetting PointNClicks to one point with one click. Clicks,
 * cursor changes and tracking all work through the attached control, so SetInteractionControl must
 * be called first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using OpenTK;
using Core.Layers.Interfaces;
using Core.Utils.Math.Geometry;
using Core.Utils.Types;
using Core.Utils.Gis;
using Core.Utils.Recognition;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using Core.Utils.OpenGL;
using Emgu.CV;
using Emgu.CV.Structure;

using System.Windows.Forms;

using Point = System.Drawing.Point;
using KeyPressEventArgs = System.Windows.Forms.KeyPressEventArgs;
using Vector3d = Core.Utils.Math.Geometry.Vector3d;
using Matrix3d = Core.Utils.Math.Geometry.Matrix3d;

namespace Core.Views.OpenGL.LayerRenderers
{
    public class NClickInMeterLayerRenderer : GLFeatureLayerRenderer
    {
        #region Fields
        /// <summary>
        /// List of all fields, that will be added to the measurement feature
        /// </summary>
        private const string FIELD_GPSINFO = "gpsinfo";
        /// <summary>
        /// Attribute names written by CreateFeatures; AddFeatures copies each into the layer's new
        /// feature only when that feature already has a field of the same name, and never copies
        /// the directory field.
        /// </summary>
        private const string FIELD_STAMP = "stamp";
        private const string FIELD_ICON = "icon";
        private const string FIELD_TITLE = "title";
        private const string FIELD_TEXT = "text";
        private const string FIELD_DIRECTORY = "directory";
        private const string FIELD_ATTACHMENTS = "attachments";

        /// <summary>
        /// Event handler
        /// </summary>
        private void _ctrl_MouseMove(object sender, MouseEventArgs e)
        {
            // Relays the control's mouse moves to this renderer's MouseMove subscribers whether or
            // not a measurement is in progress.
            MouseMove?.Invoke(sender, e);
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void ControlKeyDown(object sender, KeyEventArgs e)
        {
            // The key handlers relay the control's key events unchanged, so the application can
            // listen on the renderer instead of the control.
            KeyDown?.Invoke(sender, e);
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void ControlKeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPress?.Invoke(sender, e);
        }

        /// <summary>
        /// Event handler
        /// </summary>
        private void ControlKeyUp(object sender, KeyEventArgs e)
        {
            KeyUp?.Invoke(sender, e);
        }

        /// <summary>
        /// Event that is raised when a nClick measurement in the meter view has been completed
        /// </summary>
        public event MeasurementCompleteDelegate MeasurementCompleted;

        /// <summary>
        /// event that is raised when a nClick measurement in the meter view has been completed
        /// </summary>
        public delegate void MeasurementCompleteDelegate(NClick click);

        /// <summary>
        /// Event that is raised when the mouse has been clicked on the view and the mode is set to do measurement in the view
        /// </summary>
        public event MouseEventHandler AMouseClicked;

        /// <summary>
        /// Indicates whether we're currently in measurement mode or not
        /// </summary>
        private bool _inMeasurementMode;

        /// <summary>
        /// The edit layer
        /// </summary>
        private IEditLayer _editLayer;

        /// <summary>
        /// The current measurement mode
        /// </summary>
        private MeasurementMode _measurementMode;

        /// <summary>
        /// Size of the offscreen buffer for the rendering
        /// </summary>
        private Size _offScreenSize = new Size(2048, 1024);
        #endregion

        #region Properties

        /// <summary>
        /// Used only by DoWork, which calls IncrementFrame once per tracking step, so it must be
        /// set before AutoTrack is started.
        /// </summary>
        public IMediator Mediator { get; set; }

        /// <summary>
        /// The current measurement mode
        /// </summary>
        public MeasurementMode MeasurementMode
        {
            get
            {
                return _measurementMode;
            }

            set
            {
                // Only a real change updates the flag and the cursor; assigning the current mode
                // again does nothing.
                if (_measurementMode != value)
                {
                    _measurementMode = value;
                    
                    // Every mode other than None counts as measuring, and the mouse-down handler
                    // checks this flag before anything else.
                    _inMeasurementMode = _measurementMode != MeasurementMode.None;

                    UpdateCursor();
                }
            }
        }
        #endregion

        #region Initialisation
        /// <summary>
        /// Constructor
        /// </summary>
        public NClickInMeterLayerRenderer(GLFeatureLayerRendererParameters parameters)
            : base(parameters)
        {
            // The 'as' cast leaves the field null when the layer is not an IEditLayer; the
            // EditLayer property can replace it later.
            _editLayer = parameters.Layer as IEditLayer;

            // Reset nClicks

            PointNClicks = new PointNClicks(1, 1);   // Only one point can be measured 
        }

        #region IEditLayer
        /// <summary>
        /// Edit layer
        /// </summary>
        public IEditLayer EditLayer
        {
            get { return _editLayer; }
            set { _editLayer = value; }
        }
        #endregion
        #endregion

        #region Input event handling
        /// <summary>
        /// Keypress event
        /// </summary>
        public event KeyPressEventHandler KeyPress;

        /// <summary>
        /// KeyUp event
        /// </summary>
        public event KeyEventHandler KeyUp;

        /// <summary>
        /// KeyDown event
        /// </summary>
        public event KeyEventHandler KeyDown;

        /// <summary>
        /// MouseMove event
        /// </summary>
        public event MouseEventHandler MouseMove;
        #endregion

        #region Measurement data

        /// <summary>
        /// number of points and clicks
        /// </summary>
        public PointNClicks PointNClicks { get; private set; }

        /// <summary>
        /// Resets all measurements
        /// </summary>
        public void Reset(int numberofpoints, int numberofclicks)
        {
            // Replaces the whole grid of clicks, so lines and thumbnails stored for earlier clicks
            // are dropped; e.g. Reset(3, 2) prepares three points with two clicks (rays) each,
            // which Calculate intersects point by point.
            PointNClicks = new PointNClicks(numberofpoints, numberofclicks);
        }

        /// <summary>
        /// Indicates whether all points and clicks are measured
        /// </summary>
        public bool Complete {  get { return PointNClicks.Complete; } }

        /// <summary>
        /// Returns the current NClick
        /// </summary>
        public NClick Current { get { return PointNClicks.Current; } }
        
        /// <summary>
        /// Sets the current click
        /// </summary>
        public void SetCurrent(int currentpoint, int currentclick)
        {
            // Chooses which NClick the next Point-mode click fills, because
            // PointMode_HandleMouseDown always writes into Current.
            PointNClicks.SetCurrent(currentpoint, currentclick);
        }

        /// <summary>
        /// Returns the current point
        /// </summary>
        public int CurrentPoint { get { return PointNClicks.CurrentPoint; } }

        /// <summary>
        /// Returns the current click
        /// </summary>
        public int CurrentClick { get { return PointNClicks.CurrentClick; } }

        #endregion

        /// <summary>
        /// Allow renderer to interact with viewcontrol
        /// </summary>
        public override void SetInteractionControl(Control ctrl)
        {
            // Local
            _ctrl = ctrl;

            // MouseDown drives the measurement; MouseMove and the key events are only relayed.
            _ctrl.MouseDown += _ctrl_MouseDown;
            _ctrl.MouseMove += _ctrl_MouseMove;

            // Feedback to application
            ctrl.KeyPress += new KeyPressEventHandler(ControlKeyPress);
            ctrl.KeyDown += new KeyEventHandler(ControlKeyDown);
            ctrl.KeyUp += new KeyEventHandler(ControlKeyUp);
        }

        #region Mouse handling
        /// <summary>
        /// Mouse has been pressed
        /// </summary>
        void _ctrl_MouseDown(object sender, MouseEventArgs e)
        {
            // We can leave if we're not in measurement mode
            if (!_inMeasurementMode) 
            { 
                return; 
            }

            // Only Point mode has a handler; any other mode that is not None still reaches the
            // invalidate below but records nothing.
            switch (MeasurementMode)
            {
                case MeasurementMode.Point:
                    PointMode_HandleMouseDown(e);

                    // Notify others we have been clicked on the map
                    if (AMouseClicked != null)
                    {
                        // Raised after PointMode_HandleMouseDown returns, so after
                        // MeasurementCompleted when a direction was found, and also when that
                        // handler gave up early without storing anything.
                        AMouseClicked(sender, e);
                    }

                    break;
            }
                
            // Redraws the layer after every click made while measuring.
            Layer.Invalidate();
        }

        /// <summary>
        /// Mouse has been pressed while in PointMode (1 Click)
        /// </summary>
        private void PointMode_HandleMouseDown(MouseEventArgs e)
        {
            ICanSupplyThumbnail thumbnail = _ctrl as ICanSupplyThumbnail;
            // Falls back to a blank 79 by 79 bitmap when the control cannot supply a thumbnail.
            Bitmap bmp = new Bitmap(79, 79);
            if (thumbnail != null)
            {
                // Takes a 79-pixel square around the click and draws a white crosshair through
                // pixel 40 on each axis, marking the clicked spot on the thumbnail.
                bmp = thumbnail.GetBitmap(e.X, e.Y, 79);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.DrawLine(new Pen(Color.White), new Point(0, 40), new Point(79, 40));
                    g.DrawLine(new Pen(Color.White), new Point(40, 0), new Point(40, 79));
                }
            }

            ICanProvideYawPitch ctrl = _ctrl as ICanProvideYawPitch;

            // Without yaw and pitch support, nothing is stored, MeasurementCompleted is not raised
            // and measurement mode stays on.
            if (ctrl == null) { return; }

            Pair<double, double> pair = ctrl.GetYawPitchFromScreenXY(e.X, e.Y);

            // When returned pair is null, then you did not select spherical in settings
            if (pair == null)
            {
                // Measurement mode stays active, so the user can switch to the spherical view and
                // click again.
                MessageBox.Show("Please make sure you have selected the 'Spherical' view", "Select Spherical view",
                    MessageBoxButtons.OK);

                return;
            }

            // Yaw and pitch are stored relative to the view, without the heading; DoWork later
            // aims the view back at them by passing their negatives to SetViewDirection.
            Current.YawPitch = new PointF((float)pair.First, (float)pair.Second);

            Line3d line = CreateLineWithCurrentHeading(pair.First, pair.Second);
            Current.Thumbnail = bmp;
            Current.Line = line;

            // Leaving measurement mode here makes each Point-mode measurement take exactly one
            // click; the setter also restores the default cursor.
            this.MeasurementMode = MeasurementMode.None;

            if (MeasurementCompleted != null)
            {
                MeasurementCompleted(Current);
            }
        }

        /// <summary>
        /// Given a yaw and a pitch, make a direction vector
        /// </summary>
        private Vector3d CreateDirection(double yaw, double pitch)
        {
            // Builds a unit vector from degrees in a local frame with x towards yaw 90, y towards
            // yaw 0 and z up; e.g. yaw 90, pitch 0 gives (1, 0, 0), and pitch 90 gives about (0,
            // 0, 1) whatever the yaw.
            Vector3d direction = new Vector3d(Math.Cos(pitch * Math.PI / 180) * Math.Sin(yaw * Math.PI / 180), Math.Cos(pitch * Math.PI / 180) * Math.Cos(yaw * Math.PI / 180), Math.Sin(pitch * Math.PI / 180));

            return direction;
        }

        private Vector3d CreatePoint()
        {
            Vector3d point;

            double x = 0;
            double y = 0;
            double z = 0;

            // Converts the current latitude, longitude and altitude to Earth-centred x, y, z on
            // the GRS80 ellipsoid (semi-major axis 6378137 m, inverse flattening 298.257222101);
            // every conversion in this class uses these same constants.
            RDNAP2LatLonAlt.geographic2cartesian(CurrentLat, CurrentLon, CurrentAlt, 6378137.0, 298.257222101, ref x, ref y, ref z);
            point = new Vector3d(x, y, z);

            return point;
        }

        private Line3d CreateLine(double yaw, double pitch)
        {
            Line3d line = new Line3d();
            // The ray starts at the current camera position.
            line.Point = CreatePoint();

            Vector3d direction = CreateDirection(yaw, pitch);
            // Rotation from the local east, north and up frame at the current latitude and
            // longitude into the Earth-centred frame; read row by row, its columns are the east,
            // north and up unit vectors. At latitude 0, longitude 0, local east maps to
            // Earth-centred y, north to z and up to x.
            Matrix3d rotation = new Matrix3d(-1 * Math.Sin(CurrentLon * Math.PI / 180), -1 * Math.Sin(CurrentLat * Math.PI / 180) * Math.Cos(CurrentLon * Math.PI / 180), Math.Cos(CurrentLat * Math.PI / 180) * Math.Cos(CurrentLon * Math.PI / 180),
                          Math.Cos(CurrentLon * Math.PI / 180), -1 * Math.Sin(CurrentLat * Math.PI / 180) * Math.Sin(CurrentLon * Math.PI / 180), Math.Cos(CurrentLat * Math.PI / 180) * Math.Sin(CurrentLon * Math.PI / 180),
                          0, Math.Cos(CurrentLat * Math.PI / 180), Math.Sin(CurrentLat * Math.PI / 180));

            // Normalising keeps the direction a unit vector, so offsets along it, as in
            // CreateLineFeature, are in metres.
            line.Direction = rotation.Mult(direction).Normalize();

            return line;
        }

        private Line3d CreateLineWithCurrentHeading(double yaw, double pitch)
        {
            // Adds the camera heading to turn a view-relative yaw into a compass yaw; e.g. yaw 350
            // with heading 20 gives 370 % 360 = 10. The C# remainder keeps the sign of a negative
            // sum, and the sine and cosine in CreateDirection treat it the same as that angle plus
            // 360.
            return CreateLine((yaw + CurrentHeading) % 360, pitch);
        }


        private Feature CreateLineFeature(Line3d line)
        {
            Feature lineStringFeature = null;

            // Spans from 5 m behind the ray origin to 25 m ahead of it, scaling the unit direction
            // by -5 and 25 on every component.
            Vector3d backPoint = line.Point.Add(line.Direction.Mult(new Vector3d(-5, -5, -5)));
            Vector3d frontPoint = line.Point.Add(line.Direction.Mult(new Vector3d(25, 25, 25)));

            Vector3d fp = new Vector3d();
            Vector3d bp = new Vector3d();

            RDNAP2LatLonAlt.cartesian2geographic(backPoint.X, backPoint.Y, backPoint.Z, 6378137.0, 298.257222101, ref fp.X, ref fp.Y, ref fp.Z);
            RDNAP2LatLonAlt.cartesian2geographic(frontPoint.X, frontPoint.Y, frontPoint.Z, 6378137.0, 298.257222101, ref bp.X, ref bp.Y, ref bp.Z);

            // NTS coordinates take longitude as x and latitude as y, which is why Y comes before
            // X.
            lineStringFeature = new Feature(new LineString(new Coordinate[2] { new CoordinateZ(fp.Y, fp.X, fp.Z), new CoordinateZ(bp.Y, bp.X, fp.Z) }), new AttributesTable());
            
            return lineStringFeature;
        }
        #endregion

        #region Calculation
        /// <summary>
        /// State shared by AutoTrack, DoWork and the completion handler; AutoTrack replaces the
        /// worker and the delegate on each call.
        /// </summary>
        BackgroundWorker bgw;
        NewImagesUploadedDelegate newImagesDelegate;
        /// <summary>
        /// Blocks DoWork after each frame advance until the view reports that the new frame's
        /// images are in.
        /// </summary>
        ManualResetEventSlim reset = new ManualResetEventSlim();

        public void AutoTrack()
        {
            // Tracking only starts when the control is an IView, because DoWork waits on that
            // view's NewImagesUploadedEvent after every frame step; otherwise the call does
            // nothing.
            bgw = new BackgroundWorker();
            newImagesDelegate = NewImagesUploadedEventHandler;
            if (_ctrl as IView != null)
            {
                (_ctrl as IView).NewImagesUploadedEvent += newImagesDelegate;            
                // DoWork runs on a thread-pool thread, not on the UI thread.
                bgw.DoWork += DoWork;
                bgw.RunWorkerAsync();
                bgw.RunWorkerCompleted += RunWorkerCompleted;
            }
        }

        void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (_ctrl as IView != null)
            {
                (_ctrl as IView).NewImagesUploadedEvent -= newImagesDelegate;
                bgw.Dispose();
                reset.Set();
            }
        }

        void NewImagesUploadedEventHandler()
        {
            // Releases reset.Wait in DoWork's frame loop once new images have been uploaded.
            reset.Set();
        }

        void DoWork(object sender, DoWorkEventArgs e)
        {
            // Set view directions and off/online rendering specific methods of the current view
            ICanSetViewDirection viewDir = _ctrl as ICanSetViewDirection;
            ISupportOffScreenRendering offScreenRnd = _ctrl as ISupportOffScreenRendering;
            ISupportModelViewAndProjectionMatrix mat = _ctrl as ISupportModelViewAndProjectionMatrix;

            // Without any one of these three capabilities, DoWork returns at once, adds no feature
            // and leaves PointNClicks as it is.
            if (viewDir == null || offScreenRnd == null || mat == null) { return; }

            // Set the search area in the middle of the screen
            Point searchArea = new Point(50, 50);

            // The offscreen viewport
            Vector4d viewport = new Vector4d(0, 0, _offScreenSize.Width, _offScreenSize.Height);

            // One optical-flow track per measured point; the loops below address the tracks, and
            // later the result arrays, by position from 0 to NumberOfPoints - 1.
            OpticalFlowGroup opticalFlowGroup = new OpticalFlowGroup(PointNClicks.NumberOfPoints, viewport);

            // Disable the panorama optimization in the clickIn meter, because we only need a small area of the original 
            ObjectTracker.EnablePanoramicOptimization = false;

            // Contrast stretching is set on the static ObjectTracker, so it also holds for other
            // users of that class.
            ObjectTracker._normalizationMethod = NormalizationMethod.ContrastStretching;

            // First we take 1 image of each view and extract objects to track
            for (int index = 0; index < opticalFlowGroup.Keys.Count; index++)
            {
                // The first click of each point gives the starting direction.
                PointNClicks.SetCurrent(index, 0);

                // Negated yaw and pitch aim the view at the clicked direction. Rotating 180
                // degrees and then flipping horizontally amounts to a vertical flip of the
                // screenshot.
                viewDir.SetViewDirection(-PointNClicks.Current.YawPitch.X, -PointNClicks.Current.YawPitch.Y);
                IRenderResult renderResult = offScreenRnd.OffScreenRender(_offScreenSize);
                renderResult.ScreenShot.RotateFlip(RotateFlipType.Rotate180FlipX);                

                opticalFlowGroup[index].InitialYaw = PointNClicks.Current.YawPitch.X;
                opticalFlowGroup[index].InitialPitch = PointNClicks.Current.YawPitch.Y;

                OpticalFlowStep step = new OpticalFlowStep(opticalFlowGroup[index]);

                // The first ray of each track comes from the clicked direction itself, so a track
                // holds one step before any frame is advanced.
                step.Line = CreateLineWithCurrentHeading(opticalFlowGroup[index].InitialYaw, opticalFlowGroup[index].InitialPitch);

                opticalFlowGroup[index].Add(step);

                opticalFlowGroup[index].CurrentImage = new Image<Bgr, byte>(renderResult.ScreenShot);

                Image<Gray, byte> grayImage = ObjectTracker.ConvertToGray(opticalFlowGroup[index].CurrentImage);
                // Limits the corner search to a 50 by 50 window at the image centre, where the
                // clicked spot now lies; at 2048 by 1024, that is x 999 to 1048 and y 487 to 536.
                grayImage.ROI = new Rectangle(_offScreenSize.Width / 2 - searchArea.X / 2, _offScreenSize.Height / 2 - searchArea.Y / 2, searchArea.X, searchArea.Y);

                // Asks for at most 25 corners with quality level 0.05, at least 5 pixels apart,
                // using a 9-pixel block; the gray image has one channel, so only corners[0] is
                // read.
                PointF[][] corners = grayImage.GoodFeaturesToTrack(25, 0.05, 5.0, 9);

                opticalFlowGroup[index].TrackerResult = new MultiObjectTrackerResult();
                List<ClickInfo> clickInfoList = new List<ClickInfo>();
                foreach (PointF point in corners[0])
                {
                    ClickInfo click = new ClickInfo();
                    // Corners are relative to the ROI, so adding its origin gives full-image
                    // pixels; e.g. a corner at (10, 20) becomes (1009, 507).
                    click.X = (int)(grayImage.ROI.X + point.X);
                    click.Y = (int)(grayImage.ROI.Y + point.Y);
                    click.Width = _offScreenSize.Width;
                    click.Height = _offScreenSize.Height;
                    clickInfoList.Add(click);
                }

                opticalFlowGroup[index].TrackerResult.CreateInitialTrackerResultFromClickedObjects(clickInfoList, _offScreenSize.Width, _offScreenSize.Height);
                // This starting tracker count is the baseline for the half-survival test in the
                // frame loop.
                opticalFlowGroup[index].InitialNumberOfTrackers = opticalFlowGroup[index].TrackerResult.ObjectResults.Count; 

                // Determine the bounding box of the tracked points

                float minx = float.MaxValue, miny = float.MaxValue;
                float maxx = float.MinValue, maxy = float.MinValue;

                foreach (ObjectTrackerResult tracker in opticalFlowGroup[index].TrackerResult.ObjectResults)
                {
                    PointF point = tracker.FrameResults[0].Location;

                    if(point.X < minx)
                    {
                        minx = point.X;
                    }
                    if(point.X > maxx)
                    {
                        maxx = point.X;
                    }

                    if (point.Y < miny)
                    {
                        miny = point.Y;
                    }
                    if (point.Y > maxy)
                    {
                        maxy = point.Y;
                    }
                }
            }

            // Pixel limit for both a tracker's error and the spread of the survivors: the diagonal
            // of the search window, about 70.71 for 50 by 50.
            double searchDist = Math.Sqrt(searchArea.X * searchArea.X + searchArea.Y * searchArea.Y);

            // Using the trackers, find the calculated positions of the objects in the other xAmt - 1 frames
            bool goOn = true;
            // Steps 1 to 14 are tried, so a track holds at most 15 rays, including the clicked
            // one.
            int amtOfSteps = 15;

            for (int step = 1; goOn && step < amtOfSteps; step++)
            {
                // Clearing first keeps an earlier signal from releasing the wait too soon; the
                // wait has no timeout.
                reset.Reset();
                Mediator.IncrementFrame(1);
                reset.Wait();
                for (int camera = 0; camera < opticalFlowGroup.Keys.Count; camera++)
                {
                    // Each frame is viewed in the direction of the first one, so the tracked spot
                    // shifts across the image as the camera moves.
                    viewDir.SetViewDirection(-opticalFlowGroup[camera].InitialYaw, -opticalFlowGroup[camera].InitialPitch);
                    IRenderResult renderResult = offScreenRnd.OffScreenRender(_offScreenSize);
                    renderResult.ScreenShot.RotateFlip(RotateFlipType.Rotate180FlipX);

                    opticalFlowGroup[camera].CurrentImage = new Image<Bgr, byte>(renderResult.ScreenShot);

                    // Follows each tracker from PreviousImage into the new frame; the returned
                    // result replaces the old one.
                    opticalFlowGroup[camera].TrackerResult = ObjectTracker.TrackObjectsOnline(opticalFlowGroup[camera].CurrentImage, opticalFlowGroup[camera].PreviousImage, opticalFlowGroup[camera].TrackerResult);

                    // All good?
                    float minx = float.MaxValue, miny = float.MaxValue;
                    float maxx = float.MinValue, maxy = float.MinValue;

                    List<PointF> points = new List<PointF>();
                    int counter = 0;
                    float avgX = 0;
                    float avgY = 0;
                    float distr = 0;

                    // Resetting to MaxValue means a frame that fails the tests leaves no stale
                    // mean or spread from an earlier step.
                    opticalFlowGroup[camera].Mean = new PointF(Single.MaxValue, Single.MaxValue);
                    opticalFlowGroup[camera].VarXY = Single.MaxValue;

                    List<ObjectTrackerResult> toRemoveList = new List<ObjectTrackerResult>();

                    foreach (ObjectTrackerResult tracker in opticalFlowGroup[camera].TrackerResult.ObjectResults)
                    {
                        // The track holds Count steps so far, one per frame already followed, so
                        // FrameResults[Count] is the frame just tracked; trackers whose error is
                        // above searchDist are dropped for good.
                        if (tracker.FrameResults[opticalFlowGroup[camera].Count].TrackError <= searchDist)
                        {
                            PointF point = tracker.FrameResults[opticalFlowGroup[camera].Count].Location;

                            if (point.X < minx)
                            {
                                minx = point.X;
                            }
                            if (point.X > maxx)
                            {
                                maxx = point.X;
                            }

                            if (point.Y < miny)
                            {
                                miny = point.Y;
                            }
                            if (point.Y > maxy)
                            {
                                maxy = point.Y;
                            }

                            points.Add(point);
                            avgX += point.X;
                            avgY += point.Y;

                            counter++;
                        }
                        else
                        {
                            toRemoveList.Add(tracker);
                        }
                    }

                    // Removal happens after the loop because a list cannot change while it is
                    // being enumerated.
                    foreach (ObjectTrackerResult tracker in toRemoveList)
                    {
                        opticalFlowGroup[camera].TrackerResult.ObjectResults.Remove(tracker);
                    }

                    // At least half the starting trackers must survive, using integer division;
                    // e.g. from 25, 12 survivors are enough and 11 stop the tracking.
                    if (counter >= (opticalFlowGroup[camera].InitialNumberOfTrackers / 2))
                    {
                        // This is the mean of the surviving points.
                        opticalFlowGroup[camera].Mean = new PointF(avgX / counter, avgY / counter);

                        foreach (PointF point in points)
                        {
                            distr += (float)Math.Sqrt(Math.Pow(opticalFlowGroup[camera].Mean.X - point.X, 2) + Math.Pow(opticalFlowGroup[camera].Mean.Y - point.Y, 2));
                        }

                        // Named stdError, but computed as the mean distance of the survivors from
                        // their mean; e.g. points at (0, 0) and (4, 0) have mean (2, 0) and a
                        // value of 2.
                        opticalFlowGroup[camera].stdError = (float)(distr / counter);

                        if (opticalFlowGroup[camera].stdError < searchDist)
                        {
                            // Unprojects the mean pixel with this render's projection and
                            // model-view matrices over the 2048 by 1024 viewport, then normalises
                            // the result to a direction.
                            Vector4d unprojected = OpenGLUtils.UnProject(renderResult.Projection, renderResult.ModelView, viewport, new Vector2d(opticalFlowGroup[camera].Mean.X, opticalFlowGroup[camera].Mean.Y));
                            OpenTK.Vector3d unprojectedPoint = unprojected.Xyz;
                            unprojectedPoint.Normalize();

                            // Turns the direction into view yaw and pitch in degrees; e.g. (0, 0,
                            // 1) gives yaw 0 and pitch 0, and (1, 0, 0) gives yaw -90.
                            double pitch = Math.Asin(unprojectedPoint.Y) * 180 / Math.PI;
                            double yaw = -Math.Atan2(unprojectedPoint.X, unprojectedPoint.Z) * 180 / Math.PI;

                            OpticalFlowStep step1 = new OpticalFlowStep(opticalFlowGroup[camera]);

                            step1.Line = CreateLineWithCurrentHeading(yaw, pitch);

                            opticalFlowGroup[camera].Add(step1);
                        }
                        else
                        {
                            // Ends the step loop only after the remaining cameras of this step are
                            // handled, and those cameras can still add a step.
                            goOn = false;
                        }
                    }
                    else
                    {
                        goOn = false;
                    }
                }
            }

            // Intersects only when every track has at least three rays, the click plus two tracked
            // frames; otherwise no feature is added.
            if (opticalFlowGroup.Where((x) => x.Value.Count > 2).Count() == opticalFlowGroup.Keys.Count)
            {
                Vector3d[] LatLonAlt = new Vector3d[opticalFlowGroup.Keys.Count];
                double[] stdError = new double[LatLonAlt.Length];

                foreach (int key in opticalFlowGroup.Keys)
                {
                    GetIntersectionPoint(opticalFlowGroup[key].Select((x) =>
                    {
                        return x.Line;
                    }), out LatLonAlt[key], out stdError[key]);

                    opticalFlowGroup[key].stdError = (float)stdError[key];
                }

                // Writes one feature: a point, a line or a polygon, depending on how many points
                // were tracked.
                AddFeatures(LatLonAlt);
            }

            // Runs whether or not a feature was written.
            opticalFlowGroup.Dispose();

            // Set new amount of points/clicks

            this.PointNClicks = new PointNClicks(1, 1);   // Only one point can be measured 
        }

        /// <summary>
        /// Calculates the LatLonAlt and the stdError
        /// </summary>
        public void Calculate()
        {
            // One result per point, each from that point's own clicks.
            Vector3d[] LatLonAlt = new Vector3d[PointNClicks.NumberOfPoints];    // Allocation for each point, the clicked location with the standard error
            double[] stdError = new double[PointNClicks.NumberOfPoints];

            for (int point = 0; point < PointNClicks.NumberOfPoints; point++)
            {
                List<Line3d> lineList = new List<Line3d>();
                for (int click = 0; click < PointNClicks.NumberOfClicks; click++)
                {
                    // Clicks that still have no line are skipped, so a point can be intersected
                    // from fewer rays than NumberOfClicks.
                    if (PointNClicks[point, click].Line != null)
                    {
                        lineList.Add(PointNClicks[point, click].Line);
                    }
                }
                GetIntersectionPoint(lineList, out LatLonAlt[point], out stdError[point]);
            }

            AddFeatures(LatLonAlt);

            // Set new amount of points/clicks
            
            this.PointNClicks = new PointNClicks(1, 1);   // Only one point can be measured 
        }

        /// <summary>
        /// Get the intersection point of a list of lines in 3D space
        /// </summary>
        public void GetIntersectionPoint(IEnumerable<Line3d> lines, out Vector3d LatLonAlt, out double stdError)
        {
            stdError = 0;

            LatLonAlt = new Vector3d();

            // Then, we calculate the apex, which is the smallest distance between all lines.

            Vector3d point = Intersect.lsmLinesIntersection(lines);

            // Don't forget the error, so we can verify the distribution
            stdError = Intersect.lsmStdError(lines, point);

            // The least-squares point nearest to all rays, and the spread of the rays about it,
            // are both taken in Earth-centred coordinates; the point is then converted to latitude
            // in X, longitude in Y and altitude in Z.
            RDNAP2LatLonAlt.cartesian2geographic(point.X, point.Y, point.Z, 6378137.0, 298.257222101, ref LatLonAlt.X, ref LatLonAlt.Y, ref LatLonAlt.Z);
        }

        /// <summary>
        /// Add feature to edit layer
        /// </summary>
        /// <param name="LatLonAltList"> a list of points and the corresponding lat, lon and altitude </param>
        public void AddFeatures(IEnumerable<Vector3d> LatLonAltList)
        {
            // Therefore, we add a new feature to the editlayer

            foreach (Feature measurementFeature in CreateFeatures(LatLonAltList))
            {
                // Asks the layer for a new feature without geometry so that it carries the layer's
                // own fields; a null result skips this measurement.
                var newFeature = _editLayer.New((IGeometry)null);

                if (newFeature != null)
                {
                    newFeature.Geometry = measurementFeature.Geometry;
                    var names = measurementFeature.Attributes.GetNames();
                    // Those that the layer's feature has, but not the folder: the layer made one
                    // for it, and the measurement's is empty.
                    foreach (string name in names.Where(name => name != FIELD_DIRECTORY && newFeature.Attributes.Exists(name)))
                        newFeature.Attributes[name] = measurementFeature.Attributes[name];

                    // Each feature is saved and committed on its own.
                    newFeature.Save();
                    _editLayer.Commit();
                }
            }
        }

        /// <summary>
        /// Creates a feature measurement with the given lat, lon and altitude
        /// </summary>
        private List<Feature> CreateFeatures(IEnumerable<Vector3d> point)
        {
            // Coordinates use longitude as x, latitude as y and altitude as z.
            Coordinate[] coordinates = point.Select((v) => { return new CoordinateZ(v.Y, v.X, v.Z); }).ToArray();

            SerializebleGPSInfo gpsInfo = new SerializebleGPSInfo();
            // The GPS info always comes from the first point, so the input needs at least one
            // point.
            gpsInfo.lattitude = point.First().X;
            gpsInfo.longtitude = point.First().Y;
            gpsInfo.altitude = point.First().Z;

            AttributesTable attributesTable = new AttributesTable();
            attributesTable.AddAttribute(FIELD_ICON, "up");
            attributesTable.AddAttribute(FIELD_GPSINFO, gpsInfo);
            // Local time of creation.
            attributesTable.AddAttribute(FIELD_STAMP, DateTime.Now);
            attributesTable.AddAttribute(FIELD_TEXT, "NCLICK");
            attributesTable.AddAttribute(FIELD_TITLE, "NCLICK");
            attributesTable.AddAttribute(FIELD_ATTACHMENTS, "");
            attributesTable.AddAttribute(FIELD_DIRECTORY, "");

            List<Feature> features = new List<Feature>();

            if (point != null)
            {
                // One point gives a Point, two a LineString and three or more a Polygon, all
                // sharing this single attribute table.
                if (point.Count() == 1)
                {
                    features.Add(new Feature(new NetTopologySuite.Geometries.Point(coordinates.First()), attributesTable));
                }
                else if (point.Count() == 2)
                {
                    features.Add(new Feature(new LineString(coordinates), attributesTable));
                }
                else
                {
                    // Appends the first coordinate again, the only element that is the same object
                    // as coordinates.First(), to close the ring; e.g. A, B, C becomes A, B, C, A,
                    // the four coordinates a LinearRing needs.
                    coordinates = coordinates.Concat(coordinates.Where((x) => { return (object)x == (object)coordinates.First(); })).ToArray();
                    features.Add(new Feature(new Polygon(new LinearRing(coordinates)), attributesTable));
                }
            }

            return features;
        }
        #endregion

        #region Draw code

        /// <summary>
        /// Updates the visual appearance of the cursor when in measurement mode.
        /// </summary>
        private void UpdateCursor()
        {
            // Before SetInteractionControl there is no control, so a mode set at that point
            // changes no cursor.
            if(_ctrl == null)
            {
                return;
            }

            if (_inMeasurementMode)
            {
                _ctrl.Cursor = Cursors.Cross;
            }
            else
            {
                _ctrl.Cursor = Cursors.Default;                
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public override void Render()
        {
        }
        #endregion
    }
}
