/*
 * Lets the user pick a layer script, choose its input layers and run it as an export. Choosing a
 * script in comboBoxScript rebuilds one label and combobox row per input layer, creates fresh
 * settings from that script's factory, and lets the factory add its own controls through the
 * setup-context methods at the end. Adding or removing a layer in the mediator's layer manager
 * rebuilds the rows. Running copies each row's chosen layer into the shared settings, matching
 * rows by the combobox Tag, then builds the script and an export request and hands the exporter to
 * the mediator before starting it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.IO.Scripts;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;

namespace Core.Visualizer.LayerScripts
{
    public partial class LayerScriptControl : UserControl, IVisualizer, ILayerScriptConfigurationGUISetupContext
    {
        private IMediator _mediator;
        private ILayerScriptManager _layerScriptManager;
        /// <summary>
        /// Replaced whenever the script selection changes, and null when no script is selected, so
        /// the layer choices are only written into it at run time.
        /// </summary>
        private ILayerScriptSettings _settings;

        public event SourceLayerChanged SourceLayerChanged;

        public IMediator Mediator => _mediator;

        public ILayerScriptSettings Settings => _settings;

        /// <summary>
        /// The cast reads an element of the array bound in FillLayerComboboxes, and the result is
        /// null while nothing is selected.
        /// </summary>
        public ILayerScriptFactory SelectedScriptFactory => (ILayerScriptFactory)comboBoxScript.SelectedItem;

        public LayerScriptControl(IMediator mediator)
        {
            InitializeComponent();

            // _mediator is assigned before the data source is bound, because binding can raise
            // SelectedIndexChanged, whose handler reads the mediator's layer manager. Any
            // exception is written to the console and construction continues.
            try
            {
                this._mediator = mediator;
                this._layerScriptManager = LayerScriptManager.Instance;

                this.FillLayerComboboxes();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            // Each rebuild recreates every row, so choices the user already made in the layer
            // comboboxes are lost.
            this._mediator.LayerManager.LayerAddedEvent += LayerManager_LayerAddedEvent;
            this._mediator.LayerManager.LayerRemovedEvent += LayerManager_LayerRemovedEvent;
        }

        private void LayerManager_LayerRemovedEvent(ILayerManager layermanager, ILayer layer)
        {
            SetupLayerDropdowns();
        }

        private void LayerManager_LayerAddedEvent(ILayerManager layermanager, ILayer layer)
        {
            SetupLayerDropdowns();
        }

        private void FillLayerComboboxes()
        {
            if (this._mediator != null)
            {
                // Assigning a new data source resets the selection, which rebuilds the layer rows
                // and settings. An array binds Name on its element
                // type, the interface; Mono binds a list on the type of its first item, which the
                // other factories do not have.
                this.comboBoxScript.DataSource = _layerScriptManager.ScriptFactories.ToArray();
                this.comboBoxScript.DisplayMember = "Name";
                this.comboBoxScript.Invalidate();
            }
        }

        public void Init()
        {
        }

        public void Close()
        {
        }

        public string VisualizerName => "Layer Script";

        private void comboBoxScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetupLayerDropdowns();

            // Runs after the rows are rebuilt. Layer choices are not copied into these new
            // settings until the script is run.
            _settings = SelectedScriptFactory?.CreateSettings();
            if (_settings != null)
            {
                SetupGUIForScript();
            }
        }

        private void SetupGUIForScript()
        {
            // Starts at 1 so that page 0, the main Script page, is kept.
            for (int i = 1; i < tabControlScripting.TabPages.Count; i++)
            {
                tabControlScripting.TabPages.RemoveAt(i);
            }

            // Stays hidden unless the factory's SetupGUI calls AddMainControl, which shows it
            // again.
            groupBoxConfiguration.Visible = false;
            panelConfiguration.Controls.Clear();

            SelectedScriptFactory.SetupGUI(this);
        }

        private void SetupLayerDropdowns()
        {
            tableLayoutPanel1.Controls.Clear();
            tableLayoutPanel1.RowStyles.Clear();
            // One snapshot of the layer details is shared by every row built in this pass.
            var allLayers = _mediator.LayerManager.CopyLayerDetails();

            if (SelectedScriptFactory != null)
            {
                SetupLayerDropdownRow(allLayers, SelectedScriptFactory.MainLayer, 0);

                var additionalLayers = SelectedScriptFactory.AdditionalLayers.ToList();
                for (int index = 0; index < additionalLayers.Count; index++)
                {
                    SetupLayerDropdownRow(allLayers, additionalLayers[index], index + 1);
                }

                // An empty label goes below the last layer row. With the main layer and two
                // additional layers, RowStyles.Count is 3, so it lands in row 4.
                tableLayoutPanel1.Controls.Add(new Label(), 0, tableLayoutPanel1.RowStyles.Count + 1);
            }
            
        }
        
        private void SetupLayerDropdownRow(List<ILayerDetails> allLayers, LayerScriptInputLayerDescription layer, int row)
        {
            Label label = new Label()
            {
                Text = layer.Name,
                TextAlign = ContentAlignment.MiddleLeft,
                Dock = DockStyle.Fill
            };

            // The Tag holds the description name, which GetSelectedLayerFromComboBox uses to find
            // this box later. If two descriptions share a name, the first box wins.
            var layerComboBox = new ComboBox()
            {
                DropDownStyle = ComboBoxStyle.DropDownList,
                Dock = DockStyle.Fill,
                Tag = layer.Name
            };
            // The handler is attached before BindLayersComboBox, so binding the items may already
            // raise it for the first entry.
            layerComboBox.SelectedIndexChanged += OnSourceLayerChanged;


            tableLayoutPanel1.Controls.Add(label, 0, row + 1);
            tableLayoutPanel1.Controls.Add(layerComboBox, 1, row + 1);

            BindLayersComboBox(layerComboBox, allLayers, layer);

            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        }

        private void OnSourceLayerChanged(object sender, EventArgs e)
        {
            //notify UI that an additional source layer has been changed
            if (SourceLayerChanged != null)
            {
                var comboBox = sender as ComboBox;
                var selectedLayerName = comboBox.Text;

                // The layer is looked up by the text shown in the box, and the event is raised
                // only when a layer is found.
                var selectedLayer = _mediator.LayerManager.LayerByName(selectedLayerName);
                if (selectedLayer != null)
                {
                    SourceLayerChanged(selectedLayer);
                }
            }
        }

        private void BindLayersComboBox(ComboBox comboBox, List<ILayerDetails> allLayers, LayerScriptInputLayerDescription layerDescription)
        {
            // Key is the shown name and Value is the layer, so SelectedValue yields the ILayer
            // itself.
            List<KeyValuePair<string, ILayer>> items = new List<KeyValuePair<string, ILayer>>();

            //add empty values if optional layer
            if (layerDescription.Optional)
            {
                // Placing the empty entry first makes an optional input default to no layer, which
                // reads back as null.
                items.Add(new KeyValuePair<string, ILayer>("", null));
            }

            foreach (ILayerDetails pair in allLayers)
            {
                //check if layer exists
                if (pair.Layer != null)
                {
                    //check type constraint
                    if (layerDescription.TypeConstraint == null   || 
                        layerDescription.TypeConstraint.IsAssignableFrom(pair.Layer.GetType()))
                    {
                        items.Add(new KeyValuePair<string, ILayer>(pair.Layer.Name, pair.Layer));
                    }
                }
            }

            comboBox.DisplayMember = "Key";
            comboBox.ValueMember = "Value";
            comboBox.DataSource = items;
        }

        private void buttonQuery_Click(object sender, EventArgs e)
        {
            // Runs before GetScript so the script sees the current row choices. It sits outside
            // the try, so its exceptions are not caught here.
            StoreSelectedLayersInSettings();
            try
            {
                ILayerScript script = SelectedScriptFactory.GetScript(_settings);

                ExportRequest request = LayerExportRequestProvider.ExportRequest(script);

                Exporter exporter = new Exporter(request);
                // The exporter is handed to the mediator before Start, so progress is shown from
                // the start.
                _mediator.VisualProgress(exporter);
                exporter.Start();
            }
            catch (Exception)
            {
                // Every failure from building the script, building the request or starting the
                // export ends in this same message, and the exception is dropped.
                MessageBox.Show("An Error occured while initializing the script. Make sure the script have been correctly initialized.");
            }
        }

        private void StoreSelectedLayersInSettings()
        {
            if(_settings != null && SelectedScriptFactory != null)
            {
                // Cleared and refilled on each run, so entries from an earlier run do not remain.
                _settings.AdditionalLayers.Clear();
                _settings.MainLayer = GetSelectedLayerFromComboBox(SelectedScriptFactory.MainLayer);

                foreach (var additionalLayerDetails in SelectedScriptFactory.AdditionalLayers)
                {
                    _settings.AdditionalLayers.Add(additionalLayerDetails.Name, GetSelectedLayerFromComboBox(additionalLayerDetails));
                }
            }
        }

        private ILayer GetSelectedLayerFromComboBox(LayerScriptInputLayerDescription layerDescription)
        {
            // Returns null when no row with that name exists, for example before any script has
            // been selected.
            var layerComboBox = tableLayoutPanel1.Controls.OfType<ComboBox>().FirstOrDefault(x => (string)x.Tag == layerDescription.Name);
            if (layerComboBox == null)
            {
                return null;
            }

            // Null for the empty entry of an optional layer.
            return (ILayer)layerComboBox.SelectedValue;
        }
        
        #region LayerScriptConfigurationGUISetupContext
        
        /// <summary>
        /// Called from the factory's SetupGUI, and makes the configuration group visible again
        /// after SetupGUIForScript hid it.
        /// </summary>
        public void AddMainControl(Control control)
        {
            panelConfiguration.Controls.Add(control);
            groupBoxConfiguration.Visible = true;
        }

        public void AddTabbedControl(string tab, Control control)
        {
            
        }

        #endregion
    }
}
