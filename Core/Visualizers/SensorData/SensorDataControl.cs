/*
 * Sensor-data visualizer that reloads readings whenever the control loads or the mediator reports
 * that storage is initialized. Readings are read from the current file's directory on a background
 * task while a modal progress dialog is shown. They are grouped by sensor name into time series
 * and listed as checkable items. Checking or unchecking an item rebuilds the graph from the
 * checked series. New frames from the mediator move a red vertical marker to the frame's time. All
 * X values are seconds measured from the start of _timeRange.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using ZedGraph;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Enumerations;
using System.Drawing;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Core.Visualizers.SensorData
{
    public partial class SensorDataControl : UserControl, Interfaces.IVisualizer
    {
        private readonly Layers.Interfaces.IMediator _mediator;
        private readonly List<TimeSeries> _timeSeries;
        private readonly ObneNex.Interfaces.IToolBarsManager _toolBarsManager;
        /// <summary>
        /// Two points with Y 0 and 1 on the second Y axis; giving both the same X draws a
        /// full-height vertical line.
        /// </summary>
        private LineItem _positionLine;
        /// <summary>
        /// Hidden axis fixed at 0 to 1, so the position line always spans the plot no matter how
        /// the data axis scales.
        /// </summary>
        private YAxis _positionAxis;
        /// <summary>
        /// Shared X origin for the curves and the position marker. It is null after a load that
        /// found no readings, and then the marker is not drawn.
        /// </summary>
        private TimeRange _timeRange;

        public SensorDataControl(Layers.Interfaces.IMediator mediator, ObneNex.Interfaces.IToolBarsManager toolBarManager)
        {
            _timeSeries = new List<TimeSeries>();

            _positionLine = new LineItem("Position", new double[2], new double[] { 0, 1 }, Color.Red, SymbolType.None)
            {
                YAxisIndex = 1
            };

            _positionAxis = new YAxis("Position axis")
            {
                IsVisible = false
            };

            _timeRange = new TimeRange(DateTime.UtcNow, DateTime.UtcNow);

            InitializeComponent();

            // Done after InitializeComponent, because zedGraphControl1 is created there. The axis
            // is appended after the pane's default Y axis, which makes it the axis at index 1 that
            // _positionLine points to.
            _positionAxis.Scale.Min = 0;
            _positionAxis.Scale.Max = 1;
            zedGraphControl1.GraphPane.YAxisList.Add(_positionAxis);

            zedGraphControl1.GraphPane.XAxis.ScaleFormatEvent += XAxis_ScaleFormatEvent;

            _mediator = mediator;
            _toolBarsManager = toolBarManager;
            _mediator.NewFrame += OnNewFrame;
            _mediator.StorageInitialized += _mediator_StorageInitialized;
        }

        /// <summary>
        /// Shows X values as durations; for example, 75 seconds is drawn as 00:01:15.
        /// </summary>
        private string XAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return string.Format(CultureInfo.CurrentUICulture, "{0}", TimeSpan.FromSeconds(val));
        }

        private void OnNewFrame(object sender, Layers.Interfaces.NewFrameEventArgs e)
        {
            var protobufSerializebleImages = e.Frame.OfType<Storage.Reader.Types.IProtobufSerializebleImage>().ToList();
            if (protobufSerializebleImages.Count > 0)
            {
                // Averages the grabber stamps of all images in the frame; stamps at 100 and 200
                // ticks give 150. The Count check above keeps Average from running on an empty
                // list.
                var grabberStampTicks = (long)protobufSerializebleImages.Average(x => x.GrabberStamp.Ticks);
                var grabberStampTime = new DateTime(grabberStampTicks, DateTimeKind.Utc);
                ShowCurrentFramePosition(grabberStampTime);
            }
        }

        /// <summary>
        /// May be called off the UI thread by the mediator. In that case it re-posts itself through
        /// BeginInvoke and returns.
        /// </summary>
        private void ShowCurrentFramePosition(DateTime grabberStampTime)
        {
            if (_timeRange == null) return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ShowCurrentFramePosition(grabberStampTime)));
                return;
            }

            var timeOffsetSeconds = (grabberStampTime - _timeRange.Start).TotalSeconds;

            _positionLine.Points[0].X = _positionLine.Points[1].X = timeOffsetSeconds;

            // The line is added only if missing. Clearing curves on a check change removes it, and
            // the next frame adds it back.
            if (!zedGraphControl1.GraphPane.CurveList.Contains(_positionLine))
                zedGraphControl1.GraphPane.CurveList.Add(_positionLine);
            
            zedGraphControl1.Invalidate();
        }

        private void _mediator_StorageInitialized(object sender, EventArgs e)
        {
            RefreshSensorData();
        }

        /// <summary>
        /// Unlike the mediator constructor, this one adds no position axis, sets no X label format
        /// and subscribes to no events.
        /// </summary>
        public SensorDataControl()
        {
            _timeSeries = new List<TimeSeries>();

            _positionLine = new LineItem("Position", new double[2], new double[] { 0, 1 }, Color.Red, SymbolType.None)
            {
                YAxisIndex = 1
            };

            _positionAxis = new YAxis("Position axis")
            {
                IsVisible = false
            };

            _timeRange = new TimeRange(DateTime.UtcNow, DateTime.UtcNow);

            InitializeComponent();
        }
        
        public void Init()
        {
        }

        public void Close()
        {
        }

        public string VisualizerName
        {
            get { return "Sensor Data"; }
        }

        private void SensorDataControl_Load(object sender, EventArgs e)
        {
            RefreshSensorData();
        }

        private void RefreshSensorData()
        {
            // Clearing comes first so the list and graph are empty even when one of the early
            // returns below is taken.
            ClearData();

            if (String.IsNullOrEmpty(_mediator.CurrentFile)) return;

            var directory = new DirectoryInfo(Path.GetDirectoryName(_mediator.CurrentFile));
            if (!directory.Exists)
                return;

            var progressForm = new ProgressForm { Message = "Loading sensor data", Progress = 0 };
            var provider = new SensorDataProvider();
            provider.DirectoryProgress += (s, a) =>
            {
                // DirectoryProgress is raised while the background task runs, so the progress
                // update is posted to the UI thread. Example: 3 of 8 done gives 37.5, which rounds
                // to 38.
                BeginInvoke(new Action(() =>
                {
                    progressForm.Progress = Convert.ToInt32(Math.Round(100f * a.Completed / a.Total));
                }));
            };
            // Loading starts once the dialog is shown. The continuation runs on the UI thread's
            // context; it fills the list and then closes the dialog, which ends the modal loop.
            progressForm.Shown += (s, a) => Task.Factory
                .StartNew(() => GetTimeSeriesFromDirectory(directory, provider))
                .ContinueWith(x =>
                {
                    try
                    {
                        RenderData(x.Result.Key, x.Result.Value);
                    }
                    finally
                    {
                        progressForm.Close();
                    }
                },
              TaskScheduler.FromCurrentSynchronizationContext());
            // Blocks this call, while still pumping messages, until the continuation closes the
            // dialog.
            progressForm.ShowDialog(this);
        }

        /// <summary>
        /// Runs on a worker thread and touches no controls. With no readings it returns a null time
        /// range and an empty list. Otherwise the range spans the earliest to latest stamp, and
        /// each distinct sensor name becomes one series built by TimeSeriesFactory.
        /// </summary>
        private static KeyValuePair<TimeRange, List<TimeSeries>> GetTimeSeriesFromDirectory(DirectoryInfo directory, SensorDataProvider provider)
        {
            var sensorDataPoints = provider.Get(directory).ToList();
            if (sensorDataPoints.Count == 0)
            {
                return new KeyValuePair<TimeRange, List<TimeSeries>>(null, new List<TimeSeries>());
            }

            var minGrabberStamp = sensorDataPoints.Min(x => x.GrabberStamp);
            var maxGrabberStamp = sensorDataPoints.Max(x => x.GrabberStamp);
            var timeRange = new TimeRange(minGrabberStamp, maxGrabberStamp);

            var sensorNames = sensorDataPoints.ToLookup(x => x.Sensor.Name, x => x);
            var newTimeSeries = sensorNames.Select(x => TimeSeriesFactory.GetTimeSeries(x.Key, x, timeRange)).ToList();
            return new KeyValuePair<TimeRange, List<TimeSeries>>(timeRange, newTimeSeries);
        }

        /// <summary>
        /// Runs on the UI thread as the load continuation. It replaces the previous series and time
        /// range, then fills the list.
        /// </summary>
        private void RenderData(TimeRange timeRange, List<TimeSeries> newTimeSeries)
        {
            _timeSeries.Clear();
            _timeSeries.AddRange(newTimeSeries);
            _timeRange = timeRange;
            UpdateSeriesListView();
        }

        private void UpdateSeriesListView()
        {
            // Each list item keeps its series in Tag so OnSeriesListViewItemChecked can find it.
            // Items are only appended, which relies on ClearData having emptied the list.
            foreach (var item in _timeSeries)
            {
                var listItem = seriesListView.Items.Add(item.Name);
                listItem.Tag = item;
                listItem.ForeColor = item.Color;
            }
        }

        private void ClearData()
        {
            // The graph stays hidden until a series is checked. Clearing CurveList also removes
            // the position line.
            zedGraphControl1.Visible = false;
            seriesListView.Items.Clear();
            zedGraphControl1.GraphPane.CurveList.Clear();
            zedGraphControl1.GraphPane.GraphObjList.Clear();
        }
        
        /// <summary>
        /// Rebuilds the whole pane from the currently checked items on every check change, rather
        /// than adding or removing a single curve.
        /// </summary>
        private void OnSeriesListViewItemChecked(object sender, ItemCheckedEventArgs e)
        {
            zedGraphControl1.Visible = seriesListView.CheckedItems.Count > 0;
            zedGraphControl1.GraphPane.CurveList.Clear();
            zedGraphControl1.GraphPane.GraphObjList.Clear();

            var checkedTimeSeries = seriesListView.CheckedItems.Cast<ListViewItem>().Select(x => (TimeSeries)x.Tag).ToList();
            foreach (var timeSeries in checkedTimeSeries)
            {
                // Items without a Tag have no series and are skipped.
                if (timeSeries != null)
                    timeSeries.AddToGraphPane(zedGraphControl1.GraphPane);
            }

            AdjustAxis(checkedTimeSeries);
            zedGraphControl1.AxisChange();
            zedGraphControl1.Invalidate();
        }

        private void AdjustAxis(List<TimeSeries> checkedTimeSeries)
        {
            zedGraphControl1.GraphPane.XAxis.Type = AxisType.Linear;
            zedGraphControl1.GraphPane.YAxis.Type = AxisType.Linear;
            zedGraphControl1.GraphPane.XAxis.Scale.Min = 0;
            // The X axis runs from 0 to the data's duration in seconds, or from 0 to 10 when no
            // range was loaded.
            zedGraphControl1.GraphPane.XAxis.Scale.Max = _timeRange == null ? 10 : _timeRange.Duration.TotalSeconds;
            try
            {
                // Fixes Y at 0 to 100 only when every checked series is in percent; otherwise Y
                // scales automatically. With no series checked, All returns true, so the 0 to 100
                // case is used.
                if (checkedTimeSeries.All(x => x.Units == Units.PERCENTAGE))
                {
                    zedGraphControl1.GraphPane.YAxis.Scale.Min = 0;
                    zedGraphControl1.GraphPane.YAxis.Scale.Max = 100;
                }
                else
                {
                    zedGraphControl1.GraphPane.YAxis.Scale.MinAuto = true;
                    zedGraphControl1.GraphPane.YAxis.Scale.MaxAuto = true;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
