/*
 * Shows line-of-sight analysis along a travel path as two stacked altitude charts, one looking
 * forward and one in reverse, plus distance series kept alongside them. Numeric boxes write the
 * passenger height, target height, distances and warning factor into fields, save them to
 * application settings in metric, and raise SettingsChanged, which the layer observer and data
 * model receive. The data model raises DataReady, and Update uses the provider's dirty flags to
 * choose which axes, series and current-frame markers to rebuild. Init subscribes to the mediator
 * and attaches the plot models, so it needs the mediator constructor; Close removes those
 * subscriptions.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Interfaces;
using Core.Utils.Units;
using Core.Visualizers.Interfaces;
using Core.Visualizers.MasterMind.Events;
using Core.Visualizers.MasterMind.Interfaces;
using Core.Visualizers.MasterMind.Models;
using Core.Visualizers.MasterMind.Visualization;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.WindowsForms;
using Properties = Core.Visualizers.MasterMind.Properties;

namespace Core.Visualizers.MasterMind
{
    public partial class MasterMindControl : UserControl, IVisualizer, ILosSettings
    {
        /// <summary>
        /// Padding in axis units added above and below the altitude range and above the distance
        /// range, so lines at the limits are not drawn on the plot edge.
        /// </summary>
        private const int YAXIS_MARGIN = 10;

        /// <summary>
        /// Converts between metric values, which the settings store, and the units shown in the
        /// boxes and charts.
        /// </summary>
        private readonly IUnitDisplay _unitsDisplay;

        // left, front view
        private PlotModel _plotModel1;
        /// <summary>
        /// Forward chart series: terrain profile, vertical marker at the current frame, sight line
        /// to the farthest visible frame, and vertical marker at that target.
        /// </summary>
        private LineSeries _heightSeries, _currentLocation, _lineOfSight, _target;
        private LinearAxis _heightAxisX, _heightAxisY;

        // left, back view
        private PlotModel _plotModel1Reverse;
        /// <summary>
        /// Reverse counterparts of the forward series, filled from the reverse visibility list.
        /// </summary>
        private LineSeries _heightSeriesReverse, _currentLocationReverse, _lineOfSightReverse, _targetReverse;
        private LinearAxis _heightAxisXReverse, _heightAxisYReverse;

        // right, front view
        private PlotModel _plotModel2;
        private LinearAxis _distanceAxisX, _distanceAxisY;
        private LineSeries _distances;
        private ScatterSeries _currentDistance;

        // right, back view
        private PlotModel _plotModel2Reverse;
        private LinearAxis _distanceAxisXReverse, _distanceAxisYReverse;
        private LineSeries _distancesReverse;
        private ScatterSeries _currentDistanceReverse;

        // bottom
        private PlotModel _plotModel3;
        private HeatMapSeries _heatMapSeries;

        /// <summary>
        /// All in display units except _warningFactor, which is a fraction of _maxDistance (box
        /// range 0 to 1 in steps of 0.05).
        /// </summary>
        private double _passengerHeight, _targetHeight, _minDistance, _maxDistance, _warningFactor, _cameraHeight;
        /// <summary>
        /// Stays null until a DEM folder is picked and its DemFileManager is created without error;
        /// BindHeatMap returns early while it is null.
        /// </summary>
        private string _demFileFolder;
        private DemFileManager _demFileManager;
        private IMediator _mediator;
        private LayersObserver _layerObserver;
        private DataModel _dataModel;

        /// <summary>
        /// Raised with this control as the settings source after every settings change and once
        /// from Init.
        /// </summary>
        public event SettingsChangedHandler SettingsChanged;

        public MasterMindControl()
        {
            // Series and axes are built before InitializeComponent, so they exist before any
            // designer-wired handler can run.
            _unitsDisplay = UnitDisplayProvider.Default();
            _plotModel1 = new PlotModel();
            _heightSeries = new LineSeries {Color = OxyColors.Gray, StrokeThickness = 1};
            _currentLocation = new LineSeries {StrokeThickness = 2, Color = OxyColors.DarkBlue};
            _lineOfSight = new LineSeries {StrokeThickness = 1 };
            _target = new LineSeries { StrokeThickness = 2, Color = OxyColors.LightBlue };
            _heightAxisX = new LinearAxis { Minimum = 0, Maximum = 1000, Position = AxisPosition.Bottom };
            _heightAxisY = new LinearAxis { Minimum = 0, Maximum = 100, Position = AxisPosition.Left, Title = "altitude" };

            _plotModel1Reverse = new PlotModel();
            _heightSeriesReverse = new LineSeries {Color = OxyColors.Gray, StrokeThickness = 1};
            _currentLocationReverse = new LineSeries {StrokeThickness = 2, Color = OxyColors.DarkBlue};
            _lineOfSightReverse = new LineSeries {StrokeThickness = 1};
            _targetReverse = new LineSeries {StrokeThickness = 2, Color = OxyColors.LightBlue};
            _heightAxisXReverse = new LinearAxis {Minimum = 0, Maximum = 1000, Position = AxisPosition.Bottom};
            _heightAxisYReverse = new LinearAxis
                { Minimum = 0, Maximum = 100, Position = AxisPosition.Left, Title = "altitude" };

            _plotModel2 = new PlotModel();
            _distanceAxisX = new LinearAxis { Minimum = 0, Maximum = 1000, Position = AxisPosition.Bottom };
            _distanceAxisY = new LinearAxis { Minimum = 0, Maximum = 100, Position = AxisPosition.Left, Title = "max visible" };
            _distances = new LineSeries();
            _currentDistance = new ScatterSeries() ;

            _plotModel2Reverse = new PlotModel();
            _distanceAxisXReverse = new LinearAxis {Minimum = 0, Maximum = 1000, Position = AxisPosition.Bottom};
            _distanceAxisYReverse = new LinearAxis
                { Minimum = 0, Maximum = 100, Position = AxisPosition.Left, Title = "max visible" };
            _distancesReverse = new LineSeries();
            _currentDistanceReverse = new ScatterSeries();

            _plotModel3 = new PlotModel();
            _heatMapSeries = new HeatMapSeries();

            InitializeComponent();
        }

        public MasterMindControl(IMediator mediator) : this()
        {
            // Settings hold metric values; Transform turns them into display units before they
            // reach the fields and boxes.
            _passengerHeight = _unitsDisplay.Transform(Properties.Settings.Default.PassengerHeight);
            _targetHeight = _unitsDisplay.Transform(Properties.Settings.Default.TargetHeight);
            _minDistance = _unitsDisplay.Transform(Properties.Settings.Default.MinDistance);
            _maxDistance = _unitsDisplay.Transform(Properties.Settings.Default.MaxDistance);
            _warningFactor = Properties.Settings.Default.WarningFactor;
            // Fixed value run through the same transform, not read from settings or any box.
            _cameraHeight = _unitsDisplay.Transform(2.7);

            _mediator = mediator;

            // Setting a box raises its ValueChanged handler when the value differs, which reads
            // the box back into the field and saves settings; SettingsChanged has no subscribers
            // yet, so nothing else hears it. A stored value outside a box's Minimum or Maximum
            // makes this assignment throw ArgumentOutOfRangeException.
            nudMaxDistance.Value = (decimal)_maxDistance;
            nudMinDistance.Value = (decimal)_minDistance;
            nudPassengerHeight.Value = (decimal) _passengerHeight;
            nudTargetHeight.Value = (decimal) _targetHeight;
            nudWarningFactor.Value = (decimal)_warningFactor;

            _layerObserver = new LayersObserver(_mediator, _unitsDisplay);
            _dataModel = new DataModel(_unitsDisplay, this);
            // Handlers run in subscription order, so the layer observer sees each DataReady before
            // this control redraws.
            _dataModel.DataReady += _layerObserver.OnDataReady;
            _dataModel.DataReady += OnDataReady;

            // Subscribed only after the boxes are filled; Init calls NotifySetingsChanged so both
            // listeners still receive the starting values.
            SettingsChanged += _layerObserver.OnSettingsChanged;
            SettingsChanged += _dataModel.OnSettingsChanged;
        }

        /// <summary>
        /// Saves settings on every call, so each box change is persisted before listeners react.
        /// </summary>
        private void NotifySetingsChanged()
        {
            Properties.Settings.Default.Save();
            SettingsChanged?.Invoke(this, new SettingsChangedEventArgs(this));
        }

        private void OnDataReady(object sender, DataReadyEventArgs args)
        {
            Update(args.Provider);
        }

        /// <summary>
        /// Axis ranges are set before series are rebound, and frame markers last, so the
        /// current-frame markers overwrite the frame-0 markers that BindHeightChart draws.
        /// </summary>
        void Update(IDataProvider provider)
        {
            if (provider.LineOfSightDirty)
            {
                UpdateHeightAxis(provider);
                UpdateDistanceAxis(provider);
            }

            if (provider.FramesDirty)
            {
                BindHeightChart(provider);
                BindDistanceChart(provider);
            }

            if (provider.FrameIndexDirty || provider.LineOfSightDirty)
            {
                UpdateFrameData(provider);
            }
        }

        #region IVisualizer implementation
        public string VisualizerName => "Line of Sight";

        /// <summary>
        /// Unsubscribes only the mediator events; DataReady and SettingsChanged subscriptions stay
        /// in place.
        /// </summary>
        public void Close()
        {
            _mediator.NewFrame -= MediatorNewFrame;
            _mediator.StorageInitialized -= MediatorStorageInitialized;
        }

        /// <summary>
        /// Order matters: data is loaded from the layer before the charts are attached, and the
        /// final notification pushes the starting settings to the observer and data model. Needs a
        /// non-null mediator.
        /// </summary>
        public void Init()
        {
            _mediator.NewFrame += MediatorNewFrame;
            _mediator.StorageInitialized += MediatorStorageInitialized;
            InitLineOfSightData();
            InitChart();
            NotifySetingsChanged();
        }

        #endregion

        /// <summary>
        /// On new storage the travel path is reloaded, then the heat map step runs.
        /// </summary>
        private void MediatorStorageInitialized(object sender, EventArgs e)
        {
            InitLineOfSightData();
            BindHeatMap();
        }

        private void InitLineOfSightData()
        {
            // Without a layer of this name the data model keeps whatever layer it had.
            var layer = _mediator.LayerManager.LayerByName("travelpath");
            if (layer == null)
                return;

            _dataModel.SetLayer(layer);
        }

        #region chart specific code

        /// <summary>
        /// Clearing before adding lets this run more than once without duplicating series or axes.
        /// Only the two altitude models are attached to plot views here.
        /// </summary>
        private void InitChart()
        {
            // car relative to map
            _plotModel1.Series.Clear();
            _plotModel1.Series.Add(_heightSeries);
            _plotModel1.Series.Add(_currentLocation);
            _plotModel1.Series.Add(_lineOfSight);
            _plotModel1.Series.Add(_target);

            
            

            _plotModel1.Axes.Clear();
            _plotModel1.Axes.Add(_heightAxisX);
            _plotModel1.Axes.Add(_heightAxisY);
            plotView1.Model = _plotModel1;

            // left, back view
            _plotModel1Reverse.Series.Clear();
            _plotModel1Reverse.Series.Add(_heightSeriesReverse);
            _plotModel1Reverse.Series.Add(_currentLocationReverse);
            _plotModel1Reverse.Series.Add(_lineOfSightReverse);
            _plotModel1Reverse.Series.Add(_targetReverse);
            _plotModel1Reverse.Axes.Clear();
            _plotModel1Reverse.Axes.Add(_heightAxisXReverse);
            _plotModel1Reverse.Axes.Add(_heightAxisYReverse);
            plotView1Reverse.Model = _plotModel1Reverse;

            // right, front view
            _plotModel2.Series.Clear();
            _plotModel2.Series.Add(_distances);
            _plotModel2.Series.Add(_currentDistance);
            _plotModel2.Axes.Clear();
            _plotModel2.Axes.Add(_distanceAxisX);
            _plotModel2.Axes.Add(_distanceAxisY);

            // right, back view
            _plotModel2Reverse.Series.Clear();
            _plotModel2Reverse.Series.Add(_distancesReverse);
            _plotModel2Reverse.Series.Add(_currentDistanceReverse);
            _plotModel2Reverse.Axes.Clear();
            _plotModel2Reverse.Axes.Add(_distanceAxisXReverse);
            _plotModel2Reverse.Axes.Add(_distanceAxisYReverse);
        }

        /// <summary>
        /// Only forwards the frame number; charts change when the data model raises DataReady.
        /// </summary>
        private void MediatorNewFrame(object sender, NewFrameEventArgs e)
        {
            _dataModel.SetFrameIndex(_mediator.CurrentFrameNr);
        }

        /// <summary>
        /// Each Item1 in the visibility lists is used as an index into frames, and Item2 is the
        /// distance plotted and compared against the limits.
        /// </summary>
        private void UpdateFrameData(IDataProvider provider)
        {
            int frameNr = provider.CurrentFrame;

            var maxVisibleFrames = provider.MaxVisibleFramesAndDistances;
            var maxVisibleFramesReverse = provider.MaxVisibleFramesAndDistancesReverse;
            
            var frames = provider.Frames;
            // A frame index beyond the loaded frames leaves every marker unchanged.
            if (frameNr >= frames.Count)
                return;

            // left side
            _currentLocation.Points.Clear();
            _currentLocation.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude));
            // The vertical marker spans from ground at the current frame up to passenger eye
            // height.
            _currentLocation.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude + _passengerHeight));

            // right side
            _currentLocationReverse.Points.Clear();
            _currentLocationReverse.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude));
            _currentLocationReverse.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude + _passengerHeight));

            // left target
            var maxVisibleFrame = provider.MaxVisibleFramesAndDistances[frameNr];
            _target.Points.Clear();
            _target.Points.Add(new DataPoint(maxVisibleFrame.Item1, frames[maxVisibleFrame.Item1].Altitude));
            // Target marker spans ground to target height at the farthest visible frame.
            _target.Points.Add(new DataPoint(maxVisibleFrame.Item1, frames[maxVisibleFrame.Item1].Altitude + _targetHeight));

            // left line
            _lineOfSight.Points.Clear();
            // Sight line joins the passenger's eye to the top of the target.
            _lineOfSight.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude + _passengerHeight));
            _lineOfSight.Points.Add(new DataPoint(maxVisibleFrame.Item1,
                frames[maxVisibleFrame.Item1].Altitude + _targetHeight));

            // right target
            var maxVisibleFrameReverse = maxVisibleFramesReverse[frameNr];
            _targetReverse.Points.Clear();
            _targetReverse.Points.Add(new DataPoint(maxVisibleFrameReverse.Item1,
                frames[maxVisibleFrameReverse.Item1].Altitude));
            _targetReverse.Points.Add(new DataPoint(maxVisibleFrameReverse.Item1,
                frames[maxVisibleFrameReverse.Item1].Altitude + _targetHeight));

            // right line
            _lineOfSightReverse.Points.Clear();
            _lineOfSightReverse.Points.Add(new DataPoint(frameNr, frames[frameNr].Altitude + _passengerHeight));
            _lineOfSightReverse.Points.Add(new DataPoint(maxVisibleFrameReverse.Item1,
                frames[maxVisibleFrameReverse.Item1].Altitude + _targetHeight));

            var dist = maxVisibleFrame.Item2;
            OxyColor col;
            // With max 1000 and factor 0.9: 1200 is green and plotted as 1000; 950 is orange; 800
            // is red. Exactly 900 or exactly 1000 are orange, since both tests are strict.
            if (dist > _maxDistance)
            {
                col = OxyColors.Green;
                dist = _maxDistance;
            }
            else if (dist < _warningFactor * _maxDistance)
            {
                col = OxyColors.Red;
            }
            else
            {
                col = OxyColors.Orange;
            }

            // The sight line takes the colour; only the view is repainted, without InvalidatePlot.
            _lineOfSight.Color = col;
            plotView1.Invalidate();

            var distReverse = maxVisibleFrameReverse.Item2;
            // Same thresholds applied to the reverse distance, reusing col.
            if (distReverse > _maxDistance)
            {
                col = OxyColors.Green;
                distReverse = _maxDistance;
            }
            else if (distReverse < _warningFactor * _maxDistance)
            {
                col = OxyColors.Red;
            }
            else
            {
                col = OxyColors.Orange;
            }

            _lineOfSightReverse.Color = col;
            plotView1Reverse.Invalidate();

            _currentDistance.Points.Clear();
            _currentDistance.Points.Add(new ScatterPoint(frameNr, dist));
            // Taken from the sight line because col now holds the reverse colour after the second
            // classification.
            _currentDistance.MarkerFill = _lineOfSight.Color;

            _currentDistanceReverse.Points.Clear();
            _currentDistanceReverse.Points.Add(new ScatterPoint(frameNr, distReverse));
            // col holds the reverse colour at this point.
            _currentDistanceReverse.MarkerFill = col;

        }

        /// <summary>
        /// X values are frame indices, not distances; both altitude charts get the same terrain
        /// profile.
        /// </summary>
        private void BindHeightChart(IDataProvider prov)
        {
            var frames = prov.Frames; 
            _heightSeries.Points.Clear();
            _heightSeriesReverse.Points.Clear();
            for (var i = 0; i < frames.Count; i++) 
            {
                _heightSeries.Points.Add(new DataPoint(i, frames[i].Altitude));
                _heightSeriesReverse.Points.Add(new DataPoint(i, frames[i].Altitude));
            }

            _currentLocation.Points.Clear();
            _currentLocationReverse.Points.Clear();
            // With no frames both current-location markers stay empty.
            if (frames.Count > 0)
            {
                _currentLocation.Points.Add(new DataPoint(0, frames[0].Altitude));
                _currentLocation.Points.Add(new DataPoint(0, frames[0].Altitude + _passengerHeight));
                _currentLocationReverse.Points.Add(new DataPoint(0, frames[0].Altitude));
                _currentLocationReverse.Points.Add(new DataPoint(0, frames[0].Altitude + _passengerHeight));
            }

            // InvalidatePlot(true) makes the models pick up the rebuilt point lists before the
            // views repaint.
            _plotModel1.InvalidatePlot(true);
            plotView1.Invalidate();
            _plotModel1Reverse.InvalidatePlot(true);
            plotView1Reverse.Invalidate();
        }

        /// <summary>
        /// The reverse list is read with the forward list's indices, so it must have at least as
        /// many entries.
        /// </summary>
        private void BindDistanceChart(IDataProvider prov)
        {
            var maxVisibleFrames = prov.MaxVisibleFramesAndDistances;
            var maxVisibleFramesReverse = prov.MaxVisibleFramesAndDistancesReverse;
            _distances.Points.Clear();
            _distancesReverse.Points.Clear();
            for (var i = 0; i < maxVisibleFrames.Count; i++)
            {
                var yVal = maxVisibleFrames[i].Item2;
                // Distances are capped at _maxDistance, for example 1500 plots as 1000, matching
                // the cap in UpdateFrameData.
                if (yVal > _maxDistance) yVal = _maxDistance;
                _distances.Points.Add(new DataPoint(i, yVal));

                yVal = maxVisibleFramesReverse[i].Item2;
                if (yVal > _maxDistance) yVal = _maxDistance;
                _distancesReverse.Points.Add(new DataPoint(i, yVal));
            }
            _plotModel2.InvalidatePlot(true);
            _plotModel2Reverse.InvalidatePlot(true);
        }

        /// <summary>
        /// Returns early without a travel path layer or without a chosen DEM folder.
        /// </summary>
        void BindHeatMap()
        {
            var layer = _mediator.LayerManager.LayerByName("travelpath");
            if (layer == null)
                return;

            if (_demFileFolder == null)
                return;

        }

        /// <summary>
        /// X spans the number of locations; Y runs from 0 to _maxDistance plus the margin, for
        /// example 1000 gives 1010.
        /// </summary>
        private void UpdateDistanceAxis(IDataProvider prov)
        {
            List<Vector> locations = prov.LocationDataForLineOfSight;
            _distanceAxisX.Minimum = 0;
            _distanceAxisX.Maximum = locations.Count;
            _distanceAxisY.Minimum = 0;
            _distanceAxisY.Maximum = _maxDistance + YAXIS_MARGIN;

            _distanceAxisXReverse.Minimum = 0;
            _distanceAxisXReverse.Maximum = locations.Count;
            _distanceAxisYReverse.Minimum = 0;
            _distanceAxisYReverse.Maximum = _maxDistance + YAXIS_MARGIN;
            
        }

        /// <summary>
        /// Y spans lowest to highest location altitude padded by YAXIS_MARGIN, for example 120 to
        /// 180 becomes 110 to 190. Min and Max need at least one location.
        /// </summary>
        private void UpdateHeightAxis(IDataProvider prov)
        {
            var locations = prov.LocationDataForLineOfSight;
            _heightAxisX.Minimum = 0;
            _heightAxisX.Maximum = locations.Count;
            _heightAxisY.Minimum = locations.Min(v => v.z) - YAXIS_MARGIN;
            _heightAxisY.Maximum = locations.Max(v => v.z) + YAXIS_MARGIN;

            _heightAxisXReverse.Minimum = 0;
            _heightAxisXReverse.Maximum = locations.Count;
            _heightAxisYReverse.Minimum = locations.Min(v => v.z) - YAXIS_MARGIN;
            _heightAxisYReverse.Maximum = locations.Max(v => v.z) + YAXIS_MARGIN;


        }

        #endregion chart specific code

        /// <summary>
        /// Failures while creating layers are written to the console, so the control keeps running.
        /// </summary>
        private void btExportForward_Click(object sender, EventArgs e)
        {
            try
            {
                _layerObserver.CreateLayers();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        /// <summary>
        /// Field keeps display units; settings receive the metric value, the inverse of the
        /// constructor's Transform.
        /// </summary>
        private void numericUpDown1_ValueChanged(object sender, EventArgs e)
        {
            _passengerHeight = (double)nudPassengerHeight.Value;
            Properties.Settings.Default.PassengerHeight = _unitsDisplay.ToMetric(_passengerHeight);
            NotifySetingsChanged();
        }

        private void numericUpDown2_ValueChanged(object sender, EventArgs e)
        {
            _targetHeight = (double)nudTargetHeight.Value;
            Properties.Settings.Default.TargetHeight = _unitsDisplay.ToMetric(_targetHeight);
            NotifySetingsChanged();
        }

        private void nudMinDistance_ValueChanged(object sender, EventArgs e)
        {
            _minDistance = (double)nudMinDistance.Value;
            Properties.Settings.Default.MinDistance = _unitsDisplay.ToMetric(_minDistance);
            NotifySetingsChanged();
        }

        /// <summary>
        /// Changing the maximum affects colour thresholds and caps at the next redraw through the
        /// data model.
        /// </summary>
        private void nudMaxDistance_ValueChanged(object sender, EventArgs e)
        {
            _maxDistance = (double)nudMaxDistance.Value;
            Properties.Settings.Default.MaxDistance = _unitsDisplay.ToMetric(_maxDistance);
            NotifySetingsChanged();
        }

        /// <summary>
        /// Unitless, so stored without conversion.
        /// </summary>
        private void nudWarningFactor_ValueChanged(object sender, EventArgs e)
        {
            _warningFactor = (double)nudWarningFactor.Value;
            Properties.Settings.Default.WarningFactor = _warningFactor;
            NotifySetingsChanged();
        }

        /// <summary>
        /// The button and its label are hidden in the layout, so this runs only if they are shown.
        /// </summary>
        private void btnDemFileFolder_Click(object sender, EventArgs e)
        {
            var folderDialog = new FolderBrowserDialog();
            var result = folderDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                try
                {
                    // The folder is stored only after the manager is created; on failure the
                    // message is shown and the previous folder and manager stay.
                    _demFileManager = new DemFileManager(folderDialog.SelectedPath);
                    _demFileFolder = folderDialog.SelectedPath;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Settings read by the listeners, all in display units.
        /// </summary>
        public double MinDistance => _minDistance;
        public double MaxDistance => _maxDistance;
        public double PassengerHeight => _passengerHeight;
        public double CameraHeight => _cameraHeight;
        public double TargetHeight => _targetHeight;
    }
}
