using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using ObneNex.Interfaces;

namespace Core.Layers.DataProviders.Controls
{
    /// <summary>
    /// Asks for the kind, name, folder and attributes of a new layer. Attributes are given one a
    /// line as Name, Name:Type or Name:Type:AutoFill, with a Type of AttributeType (String when
    /// left out) and an AutoFill method known to the auto fill manager. After OK,
    /// ProviderLayerProperties holds ID (the name), PATH (the folder) and SCHEMA (the entity
    /// description of the attributes).
    /// </summary>
    public class NewLayerDialog : Form
    {
        public enum LayerTypes
        {
            ESRI_Shapefile,
            TabularDataLink,
            InMemory,
            Drone
        }

        private readonly IAutoFillMethodManager _autoFillManager;
        private readonly ComboBox _type = new ComboBox { Name = "layerType", DropDownStyle = ComboBoxStyle.DropDownList, Width = 260 };
        private readonly TextBox _name = new TextBox { Name = "layerName", Width = 260 };
        private readonly TextBox _folder = new TextBox { Name = "folder", Width = 260 };
        private readonly TextBox _attributes = new TextBox { Name = "attributes", Multiline = true, Width = 260, Height = 80, Text = "Name" };

        public IMediator Mediator { get; set; }

        public LayerTypes ProviderLayerType { get; private set; }

        public Dictionary<string, object> ProviderLayerProperties { get; private set; }

        public NewLayerDialog(IAutoFillMethodManager autoFillManager)
        {
            _autoFillManager = autoFillManager;
            Text = "New layer";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(380, 220);
            ProviderLayerProperties = new Dictionary<string, object>();
            _folder.Text = Path.GetTempPath();

            var ok = new Button { Text = "OK", Name = "okButton" };
            ok.Click += OnOkClick;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.Controls.AddRange(new Control[]
            {
                new Label { Text = "Type", AutoSize = true }, _type,
                new Label { Text = "Name", AutoSize = true }, _name,
                new Label { Text = "Folder", AutoSize = true }, _folder,
                new Label { Text = "Attributes", AutoSize = true }, _attributes,
                ok, cancel
            });
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Offers every layer type, the first one selected.
        /// </summary>
        public void InitNewLayerTypes()
        {
            _type.Items.Clear();
            _type.Items.AddRange(Enum.GetNames(typeof(LayerTypes)));
            _type.SelectedIndex = 0;
        }

        /// <summary>
        /// Refuses, with a message and the dialog left open: no type, an empty name, a name with
        /// characters a file name cannot hold, a missing folder for the file based types, and an
        /// attribute line with an unknown type or auto fill method.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            string error = null;
            EntityDescription schema = null;
            if (_type.SelectedItem == null)
                error = "Choose the type of the layer.";
            else if (string.IsNullOrWhiteSpace(_name.Text) || _name.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                error = "Give the layer a name that can be used as a file name.";
            else
            {
                ProviderLayerType = (LayerTypes)Enum.Parse(typeof(LayerTypes), (string)_type.SelectedItem);
                bool fileBased = ProviderLayerType == LayerTypes.ESRI_Shapefile || ProviderLayerType == LayerTypes.TabularDataLink;
                if (fileBased && !Directory.Exists(_folder.Text))
                    error = "The folder does not exist.";
                else
                    error = ReadSchema(out schema);
            }

            if (error != null)
            {
                MessageBox.Show(this, error, Text);
                return;
            }

            ProviderLayerProperties = new Dictionary<string, object>
            {
                { "ID", _name.Text.Trim() },
                { "PATH", _folder.Text },
                { "SCHEMA", schema }
            };
            DialogResult = DialogResult.OK;
        }

        private string ReadSchema(out EntityDescription schema)
        {
            schema = new EntityDescription { ID = _name.Text.Trim(), DisplayName = _name.Text.Trim() };
            var methods = _autoFillManager == null ? new List<string>() : _autoFillManager.RegisteredMethods.Select(m => m.Name).ToList();
            foreach (var line in _attributes.Lines.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                var parts = line.Split(':').Select(p => p.Trim()).ToArray();
                AttributeType type = AttributeType.String;
                if (parts.Length > 1 && !Enum.TryParse(parts[1], true, out type))
                    return "Unknown attribute type: " + parts[1];
                if (parts.Length > 2 && !methods.Contains(parts[2]))
                    return "Unknown auto fill method: " + parts[2];
                schema.Attributes.Add(new AttributeDescription { DisplayName = parts[0], Type = type, AutoFill = parts.Length > 2 ? parts[2] : null });
            }
            return schema.Attributes.Count == 0 ? "Give the layer at least one attribute." : null;
        }
    }
}
