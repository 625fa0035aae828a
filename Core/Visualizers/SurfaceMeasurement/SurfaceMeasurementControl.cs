/*
 * Lets the user pick a visible layer and copy it into a surface-measurement layer that this
 * control creates. Init replaces any existing ISurfaceMeasurementLayer with a fresh SurfaceLayer.
 * Apply passes the selected layer and that new layer to the shared controller, which runs the
 * copy. Close resets the controller's transformation and removes the surface layers. The dropdown
 * is rebuilt on construction and after each layer add or remove.
 */
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Visualizers.Interfaces;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Core.Visualizers.SurfaceMeasurement
{
    public class SurfaceMeasurementControl : UserControl, IVisualizer
    {
        private readonly ILayerManager _layerManager;
        private ISurfaceMeasurementLayer _surfaceLayer;
        private IMediator _mediator;
        private readonly SurfaceMeasurementController _controller;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Button applyButton;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;

        public SurfaceMeasurementControl(ILayerManager layerManager, IMediator mediator, SurfaceMeasurementController controller )
        {
            InitializeComponent();
            _controller = controller;
            _layerManager = layerManager;
            _mediator = mediator;
            _layerManager.LayerAddedEvent += OnLayerAdded;
            _layerManager.LayerRemovedEvent += OnLayerRemoved;
            controller.ScriptDone += controller_ScriptDone;
            RebindDropdown();
        }

        private void controller_ScriptDone(object sender, EventArgs e)
        {
        }

        private void OnLayerRemoved(ILayerManager layermanager, ILayer layer)
        {
            RebindDropdown();
        }

        private void OnLayerAdded(ILayerManager layermanager, ILayer layer)
        {
            RebindDropdown();
        }

        private void RebindDropdown()
        {
            // Rebuilds the list from a snapshot of the manager's layers, leaving out hidden ones;
            // the combo shows each layer's Name, as set in InitializeComponent.
            comboBox1.DataSource = _layerManager.CopyLayers().Where(x => !x.Hidden).ToList();
        }

        public void Init()
        {
            RemoveExistingLayer();
            _surfaceLayer = new SurfaceLayer();
            _layerManager.Add(_surfaceLayer);
        }

        public void Close()
        {
            _controller.Stop();
            RemoveExistingLayer();
        }

        private void RemoveExistingLayer()
        {
            // Enumerates the CopyLayers snapshot, so removing layers inside the loop does not
            // alter the sequence being walked.
            foreach (var layer in _layerManager.CopyLayers().OfType<ISurfaceMeasurementLayer>())
            {
                _layerManager.Remove(layer);
            }
        }

        public string VisualizerName {get{return "Surface measurement";}}

        private void applyButton_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is empty or nothing is chosen, and _surfaceLayer
            // stays null until Init, so either case ends here without starting a script.
            var sourceLayer = comboBox1.SelectedItem as ILayer;
            if (sourceLayer != null && _surfaceLayer != null)
            {
                _controller.StartScript(sourceLayer, _surfaceLayer);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Layer:";
            // 
            // comboBox1
            // 
            this.comboBox1.DisplayMember = "Name";
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(59, 11);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(170, 21);
            this.comboBox1.TabIndex = 2;
            // 
            // applyButton
            // 
            this.applyButton.Location = new System.Drawing.Point(235, 5);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(81, 31);
            this.applyButton.TabIndex = 3;
            this.applyButton.Text = "Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // SurfaceMeasurementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label2);
            this.Name = "SurfaceMeasurementControl";
            this.Size = new System.Drawing.Size(615, 254);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
