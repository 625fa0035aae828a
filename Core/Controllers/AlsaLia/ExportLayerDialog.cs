/*
 * Two modal dialogs that gather export choices and hand them back through read-only properties
 * after OK. ExportLayerDialog keeps a list of formats, eight built in plus one per writer factory,
 * mirrored index for index by a combo box. The selected format decides whether the options grid
 * shows and whether Browse opens a file or a folder picker. DroneExportDialog lists the drone
 * export types the caller gives it, plus an output file. Both refuse OK until their required
 * choices are made.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Controllers.AlsaLia
{
    /// <summary>
    /// Asks how a layer is exported: the format, the target file or folder, the coordinate system
    /// and, when the layer has an original data source, whether that or the layer as shown is
    /// exported, with the chosen format's own options where its factory has them. OK is refused
    /// while no target is chosen.
    /// </summary>
    public class ExportLayerDialog : Form
    {
        /// <summary>
        /// Read through Source, which gives OriginalDataSource only when the check box is ticked.
        /// </summary>
        public enum ExportSource
        {
            ExportedLayer,
            OriginalDataSource
        }

        private readonly ComboBox _formats = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        private readonly ComboBox _coordinateSystems = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        private readonly TextBox _fileName = new TextBox { Width = 200 };
        /// <summary>
        /// Edits the format's options object in place, so the Options property later reads the
        /// values the user set here.
        /// </summary>
        private readonly PropertyGrid _options = new PropertyGrid { Width = 260, Height = 100, ToolbarVisible = false, HelpVisible = false };
        private readonly CheckBox _original = new CheckBox { Text = "Export the original data source", AutoSize = true };
        /// <summary>
        /// Built-in formats carry no Tag, so they show no options grid; a format's position in this
        /// list is its combo box index.
        /// </summary>
        private readonly List<ExportFormat> _exportFormats = new List<ExportFormat>
        {
            new ExportFormat(LayerDataProviderFormat.SHP, "Shape files|*.shp", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.KML, "KML files|*.kml", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.CSV, "CSV files|*.csv", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.GEOJSON, "GeoJSON files|*.geojson;*.json", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.SPATIALITE, "SpatiaLite files|*.sqlite", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.DXF, "DXF files|*.dxf", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.DWG, "DWG files|*.dwg", ExportFormat.BrowseType.File),
            new ExportFormat(LayerDataProviderFormat.PLY, "PLY files|*.ply", ExportFormat.BrowseType.File)
        };

        /// <summary>
        /// Offers the formats that the writer provider writes by their name, then the given writer
        /// factories, each named as its factory, with the options object it makes as its tag.
        /// </summary>
        public ExportLayerDialog(List<IFeatureWriterFactory> factories, bool canExportOriginal)
        {
            Text = "Export layer";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 320);

            // Factory formats go after the built-in ones, and each gets a fresh options object
            // from its factory, which the grid then edits.
            foreach (IFeatureWriterFactory factory in factories)
                _exportFormats.Add(new ExportFormat(factory.LayerDataProviderFormat, factory.Filter, factory.BrowseType) { Tag = factory.CreateOptionsObject() });
            // The handler is attached before the first selection below, so it also runs for index
            // 0. It puts the format's Tag into the grid and shows the grid only when that Tag is
            // not null.
            _formats.SelectedIndexChanged += (s, e) => _options.Visible = (_options.SelectedObject = SelectedFormat.Tag) != null;
            // Items are added in list order, so combo index i always names _exportFormats[i],
            // which SelectedFormat relies on.
            foreach (ExportFormat format in _exportFormats)
                _formats.Items.Add(format.Name);
            if (_formats.Items.Count > 0)
                _formats.SelectedIndex = 0;
            // A disabled box can't be ticked by the user, so it stays unticked and Source reports
            // ExportedLayer.
            _original.Enabled = canExportOriginal;

            var browse = new Button { Text = "..." , Width = 40 };
            browse.Click += Browse;
            var ok = new Button { Text = "OK" };
            ok.Click += OkClick;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { _formats, _options, _coordinateSystems, _fileName, browse, _original, ok });
            Controls.Add(panel);
            // Enter runs OkClick; the OK button has no DialogResult of its own, so the dialog only
            // closes with OK after OkClick's check.
            AcceptButton = ok;
        }

        public ExportSource Source
        {
            get { return _original.Checked ? ExportSource.OriginalDataSource : ExportSource.ExportedLayer; }
        }

        public ExportFormat SelectedFormat
        {
            get { return _formats.SelectedIndex >= 0 ? _exportFormats[_formats.SelectedIndex] : null; }
        }

        public EPSG SelectedCoordinateSystem
        {
            // Falls back to EPSG.WGS84 when nothing is selected, for example before
            // SetCoordinateSystems runs or after it got an empty list.
            get { return _coordinateSystems.SelectedItem is EPSG ? (EPSG)_coordinateSystems.SelectedItem : EPSG.WGS84; }
        }

        public string SelectedFileName
        {
            get { return _fileName.Text; }
        }

        /// <summary>The values of the chosen format's options object by name; none without one.</summary>
        public IEnumerable<KeyValuePair<string, object>> Options
        {
            get
            {
                object options = SelectedFormat != null ? SelectedFormat.Tag : null;
                if (options == null)
                    return Enumerable.Empty<KeyValuePair<string, object>>();
                // Each public property of the options object becomes a name and value pair; values
                // are read when the sequence is enumerated, not when this property is fetched.
                return TypeDescriptor.GetProperties(options).Cast<PropertyDescriptor>().Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(options)));
            }
        }

        /// <summary>Transforms applied to the features on export; this dialog chooses none.</summary>
        public IEnumerable<IFeatureTransform> FeatureTransforms
        {
            get { return Enumerable.Empty<IFeatureTransform>(); }
        }

        public void SetCoordinateSystems(List<EPSG> coordinateSystems)
        {
            // Replaces any earlier list and selects the first entry; an empty list leaves no
            // selection.
            _coordinateSystems.Items.Clear();
            foreach (EPSG epsg in coordinateSystems)
                _coordinateSystems.Items.Add(epsg);
            if (_coordinateSystems.Items.Count > 0)
                _coordinateSystems.SelectedIndex = 0;
        }

        private void Browse(object sender, EventArgs e)
        {
            ExportFormat format = SelectedFormat;
            // Formats with BrowseType.Folder get a folder picker; all others, and the no-selection
            // case, get a save-file dialog with the format's filter, or an empty filter without a
            // format.
            if (format != null && format.Browse == ExportFormat.BrowseType.Folder)
            {
                using (var dialog = new FolderBrowserDialog())
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _fileName.Text = dialog.SelectedPath;
            }
            else
            {
                using (var dialog = new SaveFileDialog { Filter = format != null ? format.Filter : "" })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _fileName.Text = dialog.FileName;
            }
        }

        private void OkClick(object sender, EventArgs e)
        {
            // A target of only whitespace counts as none, and the dialog stays open with a
            // message.
            if (SelectedFormat == null || string.IsNullOrWhiteSpace(_fileName.Text))
            {
                MessageBox.Show(this, "Please choose a format and a target.", Text);
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Asks for the drone format and the output file of a drone layer export; OK is refused while
    /// no file is chosen.
    /// </summary>
    public class DroneExportDialog : Form
    {
        private readonly ComboBox _methods = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly TextBox _file = new TextBox { Dock = DockStyle.Top };

        public DroneExportDialog()
        {
            Text = "Export drone flight";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 90);
            var browse = new Button { Text = "Output file...", Dock = DockStyle.Top };
            browse.Click += (s, e) =>
            {
                using (var dialog = new SaveFileDialog())
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _file.Text = dialog.FileName;
            };
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) =>
            {
                // Because of this check, after OK the SelectedItem cast in SelectedFormat always
                // has an item to unbox.
                if (_methods.SelectedItem == null || string.IsNullOrWhiteSpace(_file.Text))
                {
                    MessageBox.Show(this, "Please choose a format and an output file.", Text);
                    return;
                }
                DialogResult = DialogResult.OK;
            };
            // Top-docked controls stack from the last one added, so the type list is topmost, then
            // the file box, then the browse button.
            Controls.Add(browse);
            Controls.Add(_file);
            Controls.Add(_methods);
            Controls.Add(ok);
        }

        public DroneExportTypes SelectedFormat
        {
            get { return (DroneExportTypes)_methods.SelectedItem; }
        }

        public string OutputFile
        {
            get { return _file.Text; }
        }

        /// <summary>Lists the drone types that can be written, with the format of each.</summary>
        public void PopulateMethodComboBox(Dictionary<DroneExportTypes, DroneExportFormats> formats)
        {
            _methods.Items.Clear();
            // Only the dictionary keys are listed, in its enumeration order. The first is
            // selected, and an empty dictionary leaves none, which OK then refuses.
            foreach (DroneExportTypes type in formats.Keys)
                _methods.Items.Add(type);
            if (_methods.Items.Count > 0)
                _methods.SelectedIndex = 0;
        }
    }
}
