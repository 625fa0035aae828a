using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.DataProviders.Controls
{
    /// <summary>
    /// Asks for a layer source (a file or connection string) and where its features go: a new
    /// layer, a new spatial database beside the source, or an existing editable layer.
    /// LayerIOSettings holds the source's connection string after OK.
    /// </summary>
    public class ConnectionDialog : Form
    {
        public enum Target
        {
            New,
            ExistingDb,
            ExistingLayer
        }

        /// <summary>
        /// The chosen target, and for ExistingLayer the layer the features are merged into.
        /// </summary>
        public class TargetSelection
        {
            public Target Target { get; set; }
            public IEditLayer Layer { get; set; }
        }

        private readonly TextBox _source = new TextBox { Name = "source", Width = 260 };
        private readonly ComboBox _target = new ComboBox { Name = "target", DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        private readonly ComboBox _layers = new ComboBox { Name = "layers", DropDownStyle = ComboBoxStyle.DropDownList, Width = 260, DisplayMember = "Name" };

        public TargetSelection SelectedTarget { get; private set; }

        public ILayerIOSettings LayerIOSettings { get; private set; }

        public ConnectionDialog(ILayerManager layerManager)
        {
            Text = "Import layer";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(380, 150);
            _target.Items.AddRange(Enum.GetNames(typeof(Target)));
            _target.SelectedIndex = 0;
            _layers.Items.AddRange(layerManager.CopyLayers().OfType<IEditLayer>().Where(l => !l.Hidden).Cast<object>().ToArray());

            var browse = new Button { Text = "...", Width = 30 };
            browse.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        _source.Text = dialog.FileName;
                }
            };
            var ok = new Button { Text = "OK", Name = "okButton" };
            ok.Click += OnOkClick;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3 };
            table.Controls.AddRange(new Control[]
            {
                new Label { Text = "Source", AutoSize = true }, _source, browse,
                new Label { Text = "Target", AutoSize = true }, _target, new Label(),
                new Label { Text = "Layer", AutoSize = true }, _layers, new Label(),
                ok, cancel
            });
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// An empty source, or ExistingLayer without a layer, keeps the dialog open with a message.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            var target = (Target)Enum.Parse(typeof(Target), (string)_target.SelectedItem);
            var layer = _layers.SelectedItem as IEditLayer;
            if (string.IsNullOrWhiteSpace(_source.Text) || (target == Target.ExistingLayer && layer == null))
            {
                MessageBox.Show(this, "Choose a source, and for an existing layer the layer to merge into.", Text);
                return;
            }
            SelectedTarget = new TargetSelection { Target = target, Layer = layer };
            var options = new Dictionary<string, string> { { Constants.ConnectionString, _source.Text.Trim() } };
            // A shapefile is read through FDO's SHP provider, as one feature class named after
            // the file.
            if (Core.Layers.Utils.LayerFormatResolver.Resolve(options[Constants.ConnectionString]) == LayerDataProviderFormat.SHP)
            {
                options[Constants.PROVIDER] = "OSGeo.SHP";
                options[Constants.SCHEMA] = "Default";
                options[Constants.FEATURE_CLASS_NAME] = System.IO.Path.GetFileNameWithoutExtension(options[Constants.ConnectionString]);
            }
            LayerIOSettings = new LayerDataIOSettings(options);
            DialogResult = DialogResult.OK;
        }
    }
}
