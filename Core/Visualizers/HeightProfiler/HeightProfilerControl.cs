/*
 * Draws the elevation profile of a recorded travel path and follows a live position along it. Init
 * reads the path features and any "Start" and "Finish" annotations, trims the frames to the
 * stretch between the points nearest those annotations, and then calls BindChart. BindChart fills
 * the height and slope series and builds a lookup from exact latitude and longitude to chart
 * points. SetCurrentFrame and SetGPSInfo use that lookup to move a marker, pan a zoomed view and
 * update the distance, slope and compass readouts, marshalling to the UI thread when needed.
 * Updates are ignored until BindChart sets _chartInitialized, and Close clears it again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Annotation;
using Core.Utils.Gis;
using Core.Utils.Types;
using NetTopologySuite.Features;
using System.Windows.Forms.DataVisualization.Charting;
using Core.Visualizers.Interfaces;
using Core.Visualizers.HeightProfiler.Properties;
using Annotation = Core.Utils.Annotation.Annotation;
using Frame = Core.Visualizers.MasterMind.Frame;

namespace Core.Visualizers.HeightProfiler
{
    public partial class HeightProfilerControl : UserControl, IVisualizer
    {
        /// <summary>
        /// Path points in travel order, trimmed by Init to the Start–Finish stretch; null until
        /// Init runs.
        /// </summary>
        private List<Frame> _frames;
        private IMediator _mediator;
        /// <summary>
        /// Shared by BindChart's reset of the point state and by Close.
        /// </summary>
        private Object _lockObject = new object();
        /// <summary>
        /// Two-level lookup keyed first by latitude, then by longitude, on exact double equality. A
        /// position that differs in any bit from a path point finds nothing.
        /// </summary>
        private Dictionary<double, Dictionary<double, ChartPoint>> _mapFrameChartPoint = new Dictionary<double, Dictionary<double, ChartPoint>>();
        private Dictionary<double, DataPoint> _mapDistanceDataPoint = new Dictionary<double, DataPoint>();
        /// <summary>
        /// The point the marker is on now. RenderPoints clears the marker from _previousChartPoint,
        /// so both must be kept in step.
        /// </summary>
        private ChartPoint _currentChartPoint;
        private ChartPoint _previousChartPoint;
        public bool GpsInfoSet = false;
        private bool _chartInitialized = false;
        private Frame startFrame;
        /// <summary>
        /// One past the zero-based index of the path frame nearest the Start annotation, because
        /// the list count is read after the add. It becomes the first index of the trimmed range.
        /// </summary>
        private int minIndex = int.MaxValue;
        private Frame finishFrame;
        /// <summary>
        /// Same convention as minIndex, for the frame nearest Finish.
        /// </summary>
        private int maxIndex = -1;
        double minDistanceStart = double.MaxValue;
        double minDistanceFinish = double.MaxValue;
        /// <summary>
        /// Path length from BindChart, kept for the "distance to finish" label.
        /// </summary>
        double totalDistance = 0;
        /// <summary>
        /// Track the altitude range over every path feature, before trimming, to set the height
        /// axis limits.
        /// </summary>
        private double minHeight = double.MaxValue;
        private double maxHeight = double.MinValue;
        /// <summary>
        /// Starts true, matching the slope area shown by default.
        /// </summary>
        private Boolean slopeVisible = true;
        /// <summary>
        /// Matched exactly against annotation titles in Init.
        /// </summary>
        const string Start = "Start";
        const string Finish = "Finish";

        enum ESlope
        {
            Incline,
            Decline,
            Neutral
        }

        /// <summary>
        /// Delegates for Control.Invoke when updates arrive off the UI thread.
        /// </summary>
        private delegate void SetHeadingCallback(double heading);

        private delegate void SetPointsCallback(ChartPoint c, ChartPoint p);

        private delegate void SetStatusCallback(string text);

        private SetStatusCallback startCallBack;

        private SetStatusCallback finishCallBack;

        private SetStatusCallback slopeCallBack;

        private SetHeadingCallback headingCallBack;
        public string VisualizerName { get { return "Height Profiler"; } }

        /// <summary>
        /// The mediator is kept for Init, which reads the layers from it. The callbacks are built
        /// once so each update does not allocate new delegates.
        /// </summary>
        public HeightProfilerControl(IMediator mediator)
        {
            InitializeComponent();
            _mediator = mediator;
            startCallBack = new SetStatusCallback(SetStartText);
            finishCallBack = new SetStatusCallback(SetFinishText);
            slopeCallBack = new SetStatusCallback(SetSlopeText);
            headingCallBack = new SetHeadingCallback(SetHeadingValue);
        }

        /// <summary>
        /// Does nothing when there are no frames. It must run after Init has filled _frames and the
        /// height range.
        /// </summary>
        private void BindChart()
        {
            if (_frames != null && _frames.Count > 0)
            {
                // Resets the point state under the lock that Close also takes, so a close does not
                // overlap the reset.
                lock (_lockObject)
                {
                    _previousChartPoint = null;
                    _currentChartPoint = null;
                    _mapFrameChartPoint.Clear();
                    _mapDistanceDataPoint.Clear();
                }

                // Rounds the limits to multiples of 5 with at least 5 below the lowest altitude.
                // For example, min 123.4 gives floor(118.4) = 118, then floor(23.6) × 5 = 115. Max
                // 287.2 gives ceil(292.2) = 293, then floor(58.6) × 5 = 290, which is still above
                // the highest point.
                HeightChart.ChartAreas["HeightArea"].AxisY.Minimum = Math.Floor(Math.Floor(minHeight - 5) / 5) * 5;
                HeightChart.ChartAreas["HeightArea"].AxisY.Maximum = Math.Floor(Math.Ceiling(maxHeight + 5) / 5) * 5;
                HeightChart.ChartAreas["HeightArea"].AxisX.IsMarginVisible = false;
                HeightChart.ChartAreas["SlopeArea"].AxisX.IsMarginVisible = false;
                HeightChart.ChartAreas["HeightArea"].CursorX.IsUserEnabled = true;
                HeightChart.ChartAreas["HeightArea"].CursorX.IsUserSelectionEnabled = true;
                HeightChart.ChartAreas["HeightArea"].CursorY.IsUserEnabled = true;
                HeightChart.ChartAreas["HeightArea"].CursorY.IsUserSelectionEnabled = true;

                // The named images are added only on the first bind, so a second bind does not add
                // duplicate names.
                if (HeightChart.Images.Count == 0)
                {
                    var marker = new NamedImage("marker", Resources.marker);
                    var background = new NamedImage("skybg", Resources.skybg);

                    HeightChart.Images.Add(marker);
                    HeightChart.Images.Add(background);


                    HeightChart.ChartAreas["HeightArea"].BackImage = "skybg";
                }

                // Starting from the first frame makes the first step distance zero.
                var previousLatitude = _frames[0].Latitude;
                var previousLongtitude = _frames[0].Longitude;
                double totalDistance = 0;
                double distanceBetweenPreviousCurrent = 0;

                double averageSlope = 0;

                var previousAverageDistanceTravelled = 0d;
                var previousAverageHeight = 0d;

                var lastColor = Color.LightGreen;
                var point = null as DataPoint;
                var smallPoint = null as DataPoint;

                int frameIndex = 0;

                for (int i = 0; i < _frames.Count; i++)
                {
                    distanceBetweenPreviousCurrent = Calculations.GetDistance(previousLatitude, previousLongtitude,
                                                                 _frames[i].Latitude, _frames[i].Longitude);
                    totalDistance += distanceBetweenPreviousCurrent;

                    // Samples every 25th frame (0, 25, 50, …) for both series, so the chart stays
                    // light on long paths.
                    if (frameIndex % 25 == 0)
                    {
                        averageSlope = 0;

                        // Skips the division when no distance was covered, including frame 0, so
                        // previousAverageHeight's starting 0 is never used.
                        if ((totalDistance - previousAverageDistanceTravelled) > 0)
                        {
                            // Slope in percent between two samples. For example, climbing from 100
                            // to 105 over 250 gives 100 × 5 / 250 = 2.
                            averageSlope = (100 * (_frames[i].Altitude - previousAverageHeight)) / (totalDistance - previousAverageDistanceTravelled);
                        }

                        // Slope chart.
                        smallPoint = new DataPoint(totalDistance, averageSlope);
                        
                        // A rounded slope of 1 or more turns red and -1 or less turns light green.
                        // Values in between keep lastColor, so flat parts carry on the previous
                        // colour.
                        if (Math.Round(averageSlope) >= 1)
                        {
                            lastColor = Color.Red;
                        }
                        else if (Math.Round(averageSlope) <= -1)
                        {
                            lastColor = Color.LightGreen;
                        }

                        smallPoint.Color = lastColor;
                        smallPoint.BorderColor = lastColor;

                        // When the distance is already mapped, its existing height point is reused
                        // and no new slope point is added.
                        if (_mapDistanceDataPoint.Keys.Contains(totalDistance) == false)
                        {
                            // Height chart.
                            point = new DataPoint(totalDistance, _frames[i].Altitude);
                            HeightChart.Series["SlopeSeries"].Points.Add(smallPoint);
                        }
                        else
                        {
                            point = _mapDistanceDataPoint[totalDistance];
                        }

                        HeightChart.Series["HeightSeries"].Points.Add(point);

                        previousAverageDistanceTravelled = totalDistance;
                        previousAverageHeight = _frames[i].Altitude;
                    }

                    previousLatitude = _frames[i].Latitude;
                    previousLongtitude = _frames[i].Longitude;
                    // Every frame is registered, not only sampled ones. Frames between samples
                    // carry the last sampled DataPoint and slope, so the marker jumps from sample
                    // to sample.
                    AddPoint(_frames[i].Latitude, _frames[i].Longitude, totalDistance, _frames[i].Altitude, Math.Round(averageSlope), point);
                    frameIndex++;
                }

                // Copies the local sum to the field that shares its name, for the finish label.
                this.totalDistance = totalDistance;
                HeightChart.ChartAreas["HeightArea"].AxisX.Maximum = Math.Ceiling(this.totalDistance);
                _chartInitialized = true;
            }
        }

        /// <summary>
        /// On a repeated latitude and longitude the later frame overwrites the earlier one, so the
        /// lookup holds the last occurrence.
        /// </summary>
        private void AddPoint(double lat, double lon, double distanceTravelled, double height, double slope, DataPoint dataPoint)
        {
            // Add point a first time.
            if (_mapFrameChartPoint.ContainsKey(lat) == false)
            {
                _mapFrameChartPoint.Add(lat, new Dictionary<double, ChartPoint>());
            }

            if (_mapFrameChartPoint[lat].ContainsKey(lon) == false)
            {
                _mapFrameChartPoint[lat].Add(lon, new ChartPoint(distanceTravelled, height, dataPoint, slope));
            }
            else
            {
                _mapFrameChartPoint[lat][lon] = new ChartPoint(distanceTravelled, height, dataPoint, slope);
            }
        }

        private bool ContainsPoint(double lat, double lon)
        {
            return (_mapFrameChartPoint != null && _mapFrameChartPoint.ContainsKey(lat) && _mapFrameChartPoint[lat].ContainsKey(lon));
        }

        /// <summary>
        /// Drops updates while the control is hidden, before binding, or when the position is not
        /// an exact path point.
        /// </summary>
        public void SetCurrentFrame(double lat, double lon, double heading)
        {
            if (Visible == false)
                return;

            if (_chartInitialized == true)
            {
                if (ContainsPoint(lat, lon))
                {
                    // Backup previous point.
                    _previousChartPoint = _currentChartPoint;

                    // Get point for the lat lon.
                    _currentChartPoint = _mapFrameChartPoint[lat][lon];

                    // Invoke blocks until the UI thread has moved the marker.
                    if (HeightChart.InvokeRequired)
                    {
                        SetPointsCallback d = new SetPointsCallback(RenderPoints);
                        HeightChart.Invoke(d, new object[] { _currentChartPoint, _previousChartPoint });
                    }
                    else
                    {
                        RenderPoints(_currentChartPoint, _previousChartPoint);
                    }

                    // Only StartLabel is checked, and the answer is applied to all four controls.
                    if (StartLabel.InvokeRequired)
                    {
                        // Distances are divided by 1000 and shown as km with two decimals. For
                        // example, X = 1234.5 shows "1.23 km", and with totalDistance 5000 the
                        // finish label shows "3.77 km".
                        StartLabel.Invoke(startCallBack, new object[] { ((_currentChartPoint.X) / 1000).ToString("#0.00") + " km" });
                        FinishLabel.Invoke(finishCallBack, new object[] { (((totalDistance - _currentChartPoint.X) / 1000)).ToString("#0.00") + " km" });
                        SlopeLabel.Invoke(slopeCallBack, new object[] { _currentChartPoint.Slope + "%" });

                        CompassControl.Invoke(headingCallBack, new object[] { heading });
                    }
                    else
                    {
                        SetStartText((_currentChartPoint.X / 1000).ToString("#0.00") + " km");
                        SetFinishText(((totalDistance - _currentChartPoint.X) / 1000).ToString("#0.00") + " km");
                        SetSlopeText(_currentChartPoint.Slope + "%");

                        CompassControl.Value = (float)heading;
                    }
                }
            }
        }

        private void SetStartText(string text)
        {
            StartLabel.Text = text;
        }

        private void SetFinishText(string text)
        {
            FinishLabel.Text = text;
        }

        private void SetSlopeText(string text)
        {
            SlopeLabel.Text = text;
        }

        private void SetHeadingValue(double heading)
        {
            CompassControl.Value = (float)heading;
        }

        /// <summary>
        /// Does nothing while either point is null, so the first match after binding moves no
        /// marker.
        /// </summary>
        private void RenderPoints(ChartPoint c, ChartPoint p)
        {
            if (c != null && p != null && _chartInitialized == true)
            {
                // Clears the old marker before setting the new one, so only one point shows the
                // image.
                p.DataPoint.MarkerImage = string.Empty;
                c.DataPoint.MarkerImage = "marker";

                // When zoomed, the view shifts by the marker's move to keep it in frame. For
                // example, c.X 500 and p.X 480 move the view by 20.
                if (HeightChart.ChartAreas["HeightArea"].AxisX.ScaleView.IsZoomed)
                {
                    HeightChart.ChartAreas["HeightArea"].AxisX.ScaleView.Position += (c.X - p.X);
                }

                if (HeightChart.ChartAreas["HeightArea"].AxisY.ScaleView.IsZoomed)
                {
                    HeightChart.ChartAreas["HeightArea"].AxisY.ScaleView.Position += (c.Y - p.Y);
                }
            }
        }

        /// <summary>
        /// Forwards the position and heading from the GPS record.
        /// </summary>
        public void SetGPSInfo(SerializebleGPSInfo info)
        {
            SetCurrentFrame(info.lattitude, info.longtitude, info.heading);
        }

        /// <summary>
        /// Expected once, before any SetCurrentFrame. The index and distance fields are not reset
        /// here.
        /// </summary>
        public void Init()
        {
            // Get layers from mediator.
            ILayer travelPathLayer = _mediator.LayerManager.LayerByName("travelpath");
            AnnotationLayer annotationLayer = null;
            // Annotations are read only when the "annotation" layer is an AnnotationLayer;
            // otherwise start and finish stay null.
            if (_mediator.LayerManager.LayerByName("annotation") is AnnotationLayer)
            {
                annotationLayer = _mediator.LayerManager.LayerByName("annotation") as AnnotationLayer;

                foreach (Annotation annotation in annotationLayer.Annotations)
                {
                    if (Start.Equals(annotation.Title))
                    {
                        this.startFrame = new Frame(annotation.GpsInfo.lattitude, annotation.GpsInfo.longtitude, annotation.GpsInfo.altitude);
                    }
                    else if (Finish.Equals(annotation.Title))
                    {
                        this.finishFrame = new Frame(annotation.GpsInfo.lattitude, annotation.GpsInfo.longtitude, annotation.GpsInfo.altitude);
                    }
                }
            }

            _frames = new List<Frame>();
            if (travelPathLayer != null)
            {
                double distanceFromStart = 0;
                double distanceFromEnd = 0;

                foreach (Feature annotationFeature in travelPathLayer.FeatureCollection.Features)
                {
                    // Geometry Y is used as latitude, X as longitude and Z as altitude.
                    var frame = new Frame(annotationFeature.Geometry.Coordinate.Y, annotationFeature.Geometry.Coordinate.X, annotationFeature.Geometry.Coordinate.Z);
                    this._frames.Add(frame);

                    if (this.startFrame != null)
                    {
                        distanceFromStart = Calculations.GetDistance(this.startFrame.Latitude, this.startFrame.Longitude, frame.Latitude, frame.Longitude);
                        if (distanceFromStart < this.minDistanceStart)
                        {
                            this.minDistanceStart = distanceFromStart;
                            this.minIndex = this._frames.Count;
                        }
                    }
                    else
                    {
                        // With no Start annotation the range begins at index 1.
                        this.minIndex = 1;
                    }

                    if (this.finishFrame != null)
                    {
                        distanceFromEnd = Calculations.GetDistance(this.finishFrame.Latitude, this.finishFrame.Longitude, frame.Latitude, frame.Longitude);
                        if (distanceFromEnd < this.minDistanceFinish)
                        {
                            this.minDistanceFinish = distanceFromEnd;
                            this.maxIndex = this._frames.Count;
                        }
                    }
                    else
                    {
                        // With no Finish annotation maxIndex tracks the count, so the range runs
                        // to the end.
                        this.maxIndex = this._frames.Count;
                    }

                    if (frame.Altitude > maxHeight)
                    {
                        maxHeight = frame.Altitude;
                    }

                    if (frame.Altitude < minHeight)
                    {
                        minHeight = frame.Altitude;
                    }
                }

                if (this._frames.Count > 0)
                    this._frames = this._frames.GetRange(this.minIndex, this.maxIndex > minIndex ? this.maxIndex - this.minIndex : this._frames.Count - this.minIndex);

                BindChart();
            }
        }

        /// <summary>
        /// Clears _chartInitialized before disposing, so later SetCurrentFrame calls stop at the
        /// flag check.
        /// </summary>
        public void Close()
        {
            lock (_lockObject)
            {
                _chartInitialized = false;
                HeightChart.Dispose();
                Dispose();
            }
        }
        private void HeightChart_Click(object sender, EventArgs e)
        {
        }

        private void ResetZoomButton_Click(object sender, EventArgs e)
        {
            // A ZoomReset argument of 0 undoes every stored zoom level on both axes.
            HeightChart.ChartAreas["HeightArea"].AxisX.ScaleView.ZoomReset(0);
            HeightChart.ChartAreas["HeightArea"].AxisY.ScaleView.ZoomReset(0);
        }

        /// <summary>
        /// Hides or shows the whole slope area, and the flag tracks its current state.
        /// </summary>
        private void SlopeVisibleButton_Click(object sender, EventArgs e)
        {
            if (slopeVisible == true)
            {
                this.HeightChart.ChartAreas["SlopeArea"].Visible = false;
                
            }
            else
            {
                this.HeightChart.ChartAreas["SlopeArea"].Visible = true;
            }
            slopeVisible = !slopeVisible;
        }
    }
}
