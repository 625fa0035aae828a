/*
 * Runs ortho projection on each player frame while started. The current frame's GPS position,
 * heading and altitude, together with the geometry fields, place a capture rectangle on the
 * ground. That rectangle becomes a polygon on a dedicated layer, which is rendered off-screen and
 * written as a GeoTIFF, and the file is announced through NewGeotiffUrl. Init must run first: it
 * loads the settings, adds the layer and subscribes to NewFrame. Start and Stop switch the
 * per-frame work on and off and attach or finalize the extensions. Close undoes what Init set up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers.Interfaces;
using Core.Visualizers.OrthoProjection.entities;
using Core.Visualizers.OrthoProjection.events;
using Core.Visualizers.OrthoProjection.extensions;
using Core.Visualizers.OrthoProjection.model;
using NetTopologySuite.Geometries;

namespace Core.Visualizers.OrthoProjection
{
    /// <summary>
    /// Ortho projection panel: while running, every new frame puts a capture rectangle on the
    /// ground ahead of the vehicle (its size from the geometry fields, its length following the
    /// frame spacing when Dynamic is ticked), renders it off-screen, straightens it into a
    /// GeoTIFF in the output folder and hands the file to the extensions (the road line detector
    /// when ticked). Stop finalizes the extensions. The settings are kept in an XML file.
    /// </summary>
    public class OrthoProjectionControl : UserControl, IVisualizer
    {
        /// <summary>
        /// The settings live under the user's application data folder.
        /// </summary>
        public static readonly string SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ObneNex", "OrthoProjectionSettings.xml");

        /// <summary>
        /// Each run's extensions subscribe here in Start and are detached again in Stop.
        /// </summary>
        public event NewGeotiffUrlHandler NewGeotiffUrl;

        private readonly IMediator _mediator;
        private readonly GeometryFromControlSettings _geometry;
        /// <summary>
        /// Filled from the "travelpath" layer in Init; it supplies each frame's distance to the
        /// next frame and its altitude.
        /// </summary>
        private readonly FramesModel _frames = new FramesModel();
        private readonly GeotiffBuilder _builder = new GeotiffBuilder();
        private readonly List<IOrthoProjectionExtension> _extensions = new List<IOrthoProjectionExtension>();
        private OrthoProjectionSettings _settings;
        /// <summary>
        /// Non-null exactly while Init's registrations are in place, which is how Init and Close
        /// avoid doing their work twice.
        /// </summary>
        private OrthoNormalizationLayer _layer;
        /// <summary>
        /// Gates all per-frame work and switches what the Start/Stop button does.
        /// </summary>
        private bool _running;

        private readonly TextBox _tbDistance = Field("distance"), _tbShift = Field("shift"), _tbWidth = Field("width"), _tbHeight = Field("height"), _tbIncrease = Field("increase");
        private readonly CheckBox _dynamic = new CheckBox { Name = "dynamic", Text = "Dynamic length", AutoSize = true };
        private readonly GroupBox _geometryBox = new GroupBox { Text = "Geometry", Dock = DockStyle.Left, Width = 230 };
        private readonly TextBox _tbOutput = new TextBox { Name = "output", Width = 260 };
        private readonly NumericUpDown _scale = new NumericUpDown { Name = "scale", Minimum = 1, Maximum = 1000, Value = 50 };
        private readonly CheckBox _roadLines = new CheckBox { Name = "roadLines", Text = "Detect road lines", AutoSize = true };
        private readonly ProgressBar _progress = new ProgressBar { Width = 260 };
        private readonly Button _startStop = new Button { Name = "startStop", Text = "Start" };
        private readonly Label _status = new Label { Name = "status", AutoSize = true };

        public string VisualizerName
        {
            get { return "Ortho Projection"; }
        }

        public OrthoProjectionControl(IMediator mediator)
        {
            _mediator = mediator;
            _geometry = new GeometryFromControlSettings(this, _tbDistance, _tbShift, _tbWidth, _tbHeight, _tbIncrease, _geometryBox, _dynamic);

            var fields = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            fields.Controls.AddRange(new Control[]
            {
                new Label { Text = "Distance", AutoSize = true }, _tbDistance, new Label { Text = "Shift", AutoSize = true }, _tbShift,
                new Label { Text = "Width", AutoSize = true }, _tbWidth, new Label { Text = "Length", AutoSize = true }, _tbHeight,
                new Label { Text = "Increase", AutoSize = true }, _tbIncrease, _dynamic
            });
            _geometryBox.Controls.Add(fields);

            var browse = new Button { Text = "...", Width = 30 };
            browse.Click += (s, e) =>
            {
                using (var dialog = new FolderBrowserDialog { SelectedPath = _tbOutput.Text })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _tbOutput.Text = dialog.SelectedPath;
                }
            };
            var output = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };
            output.Controls.AddRange(new Control[]
            {
                new Label { Text = "Output folder", AutoSize = true }, _tbOutput, browse,
                new Label { Text = "Pixels per metre", AutoSize = true }, _scale, new Label(),
                _roadLines, _progress, new Label(),
                _startStop, _status
            });
            _startStop.Click += (s, e) =>
            {
                if (_running)
                    Stop();
                else
                    Start();
            };

            Controls.Add(output);
            Controls.Add(_geometryBox);
            Size = new Size(620, 200);
        }

        private static TextBox Field(string name)
        {
            return new TextBox { Name = name, Width = 80 };
        }

        public void Init()
        {
            _settings = new OrthoProjectionSettings().ReadFromFile(SettingsFile) ?? new OrthoProjectionSettings();
            // A width of zero or less is taken to mean the settings were never saved, so every
            // geometry value, the render size and the scale get defaults together.
            if (_settings.GeometryWidth <= 0)
            {
                _settings.Distance = 3;
                _settings.GeometryWidth = 4;
                _settings.GeometryHeight = 2;
                _settings.CameraIncrease = 1;
                _settings.RenderSize = new Size(1024, 1024);
                _settings.OutputScale = 50;
            }
            _geometry.UpdateDisplay(_settings.Distance, _settings.CameraShift, _settings.GeometryWidth, _settings.GeometryHeight, _settings.CameraIncrease);
            _dynamic.Checked = _settings.DynamicHeight;
            // With no saved folder, output goes to the system temp folder.
            _tbOutput.Text = _settings.OrthoProjectionDirectory ?? Path.GetTempPath();
            // Clamped to 1 through 1000 because NumericUpDown throws on values outside that range;
            // a saved 0 shows as 1.
            _scale.Value = Math.Max(_scale.Minimum, Math.Min(_scale.Maximum, _settings.OutputScale));

            // Guards against a second call adding another layer and a second NewFrame handler.
            if (_layer == null)
            {
                _layer = new OrthoNormalizationLayer();
                _mediator.LayerManager.Add(_layer);
                _mediator.NewFrame += OnNewFrame;
            }
            var travelPath = _mediator.LayerManager.LayerByName("travelpath");
            // Without a travelpath layer the frames model is not filled.
            if (travelPath != null)
                _frames.LoadFromLayer(travelPath);
        }

        public void Close()
        {
            // Stopping first lets the extensions finalize before the layer goes away.
            if (_running)
                Stop();
            if (_layer != null)
            {
                _mediator.NewFrame -= OnNewFrame;
                _mediator.LayerManager.Remove(_layer);
                _layer = null;
            }
        }

        /// <summary>
        /// Takes the fields and the output folder; a folder that does not exist is refused with a
        /// message and nothing starts.
        /// </summary>
        private void Start()
        {
            // The geometry helper is applied before the raw field texts are parsed into the
            // settings below.
            _geometry.apply();
            var output = new DirectoryInfo(_tbOutput.Text);
            if (!output.Exists)
            {
                _status.Text = "The output folder does not exist.";
                return;
            }

            _settings.OrthoProjectionDirectory = output.FullName;
            _settings.DynamicHeight = _dynamic.Checked;
            _settings.OutputScale = (int)_scale.Value;
            // double.Parse uses the current culture, and text it cannot read throws out of the
            // button's click handler.
            _settings.Distance = double.Parse(_tbDistance.Text);
            _settings.CameraShift = double.Parse(_tbShift.Text);
            _settings.GeometryWidth = double.Parse(_tbWidth.Text);
            _settings.GeometryHeight = double.Parse(_tbHeight.Text);
            _settings.CameraIncrease = double.Parse(_tbIncrease.Text);
            // The ObneNex folder may not exist yet, so it is created before the settings are
            // written.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            _settings.WriteToFile(SettingsFile);

            _builder.SetOutput(output);
            _builder.SetSize(_settings.RenderSize);
            _builder.SetSupportOffScreenRendering(_mediator.OffscreenRenderer);
            // The renderer set for the layer is disposed after use; the builder keeps the first
            // OrthoNormalizationRenderer in it, or null if there is none.
            using (var renderers = _mediator.LayerRendererManager.Get(_layer))
            {
                _builder.SetOrthoRenderer(renderers.Renderers.OfType<OrthoNormalizationRenderer>().FirstOrDefault());
            }

            // Each Start begins with a fresh set of extensions, so a road line detector exists
            // only when its box is ticked.
            _extensions.Clear();
            if (_roadLines.Checked)
            {
                // Progress reports are passed to the UI thread with BeginInvoke and capped at 100,
                // the progress bar's default maximum.
                var detector = new RoadLineDetector(_mediator, p => BeginInvoke((Action)(() => _progress.Value = (int)Math.Min(100, p))));
                NewGeotiffUrl += detector.OnNewGeotiffUrl;
                _extensions.Add(detector);
            }
            _extensions.ForEach(x => x.outputPath(output.FullName));

            _running = true;
            _startStop.Text = "Stop";
            _status.Text = "Running";
        }

        private void Stop()
        {
            // Clearing the flag first means later frames no longer write tiles while the
            // extensions finalize.
            _running = false;
            _extensions.ForEach(x => x.finalize());
            // Detectors are detached from NewGeotiffUrl before the list is cleared, so a later run
            // does not notify a finished detector.
            _extensions.OfType<RoadLineDetector>().ToList().ForEach(x => NewGeotiffUrl -= x.OnNewGeotiffUrl);
            _extensions.Clear();
            _startStop.Text = "Start";
            _status.Text = "Stopped";
        }

        /// <summary>
        /// Puts the capture rectangle of the current frame on the ortho layer, and while running
        /// writes it as a GeoTIFF and announces the file.
        /// </summary>
        private void OnNewFrame(object sender, NewFrameEventArgs e)
        {
            // While stopped, the handler returns here, so neither the layer nor the output
            // changes.
            if (!_running || _layer == null)
                return;

            var gps = _mediator.CurrentGps();
            if (gps == null)
                return;
            int index = _mediator.CurrentFrameNr;
            // The rectangle's length can depend on how far the next frame lies, and its height on
            // the frame's altitude, with the GPS altitude passed in as well.
            var rectangle = _geometry.Rectangle(_frames.DistanceToNextFrame(index), _frames.AltitudeOfFrame(index, gps.altitude));
            var corners = PolygonCapturer.TransformRectangle(
                PolygonCapturer.RectangleHorizontalPlaneWGS(rectangle, gps.heading, gps.lattitude, gps.longtitude, rectangle.z), true, rectangle.z);
            var polygon = new Polygon(new LinearRing(corners));

            // Removing the previous rectangle first keeps a single capture polygon on the layer.
            _layer.DeleteEditFeature();
            _layer.New(polygon);

            FileInfo file;
            // The image size in pixels is the rectangle's size times pixels per metre: 4 wide at
            // 50 gives 200. Listeners hear only of tiles that were written.
            if (_builder.TryWriteTiff(this, rectangle.width * (double)_scale.Value, rectangle.height * (double)_scale.Value, polygon, out file) && NewGeotiffUrl != null)
            {
                NewGeotiffUrl(this, new NewGeotiffUrlEventArgs(file));
            }
        }
    }
}
