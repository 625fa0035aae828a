namespace Core.Utils.UserControls
{
    partial class ModulesToolStrip
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new PlaceholderResourceManager(typeof(ModulesToolStrip));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonLayerManager = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLayerEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonMultiMeasurement = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonIRColoring = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonImmersive = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAnnotation = new System.Windows.Forms.ToolStripButton();
            this.surfaceModuleButton = new System.Windows.Forms.ToolStripButton();
            this.orthoProjectionModuleButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCompass = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAxis = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLayerScripts = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSensorData = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonViewFeatures3D = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonTravelPathDesign = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonGridPositioning = new System.Windows.Forms.ToolStripButton();
            this.variableHeightToolstripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(979, 261);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(979, 300);
            this.toolStripContainer1.TabIndex = 0;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonLayerManager,
            this.toolStripButtonLayerEdit,
            this.toolStripButtonMultiMeasurement,
            this.toolStripButtonIRColoring,
            this.toolStripButtonImmersive,
            this.toolStripButtonAnnotation,
            this.surfaceModuleButton,
            this.orthoProjectionModuleButton,
            this.toolStripSeparator1,
            this.toolStripButtonCompass,
            this.toolStripButtonAxis,
            this.toolStripButtonLayerScripts,
            this.toolStripButtonSensorData,
            this.toolStripButtonViewFeatures3D,
            this.toolStripButtonTravelPathDesign,
            this.toolStripButtonGridPositioning,
            this.variableHeightToolstripButton});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(625, 39);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "Modules";
            // 
            // toolStripButtonLayerManager
            // 
            this.toolStripButtonLayerManager.CheckOnClick = true;
            this.toolStripButtonLayerManager.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLayerManager.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonLayerManager.Image")));
            this.toolStripButtonLayerManager.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLayerManager.Name = "toolStripButtonLayerManager";
            this.toolStripButtonLayerManager.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonLayerManager.Text = "Layer Manager";
            this.toolStripButtonLayerManager.ToolTipText = "Layer Manager module";
            this.toolStripButtonLayerManager.Click += new System.EventHandler(this.toolStripButtonLayerManager_Click);
            // 
            // toolStripButtonLayerEdit
            // 
            this.toolStripButtonLayerEdit.CheckOnClick = true;
            this.toolStripButtonLayerEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLayerEdit.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonLayerEdit.Image")));
            this.toolStripButtonLayerEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLayerEdit.Name = "toolStripButtonLayerEdit";
            this.toolStripButtonLayerEdit.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonLayerEdit.Text = "toolStripButton1";
            this.toolStripButtonLayerEdit.ToolTipText = "Layer Edit module";
            this.toolStripButtonLayerEdit.Click += new System.EventHandler(this.toolStripButtonLayerEdit_Click);
            // 
            // toolStripButtonMultiMeasurement
            // 
            this.toolStripButtonMultiMeasurement.CheckOnClick = true;
            this.toolStripButtonMultiMeasurement.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonMultiMeasurement.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMultiMeasurement.Image")));
            this.toolStripButtonMultiMeasurement.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonMultiMeasurement.Name = "toolStripButtonMultiMeasurement";
            this.toolStripButtonMultiMeasurement.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonMultiMeasurement.Text = "Multi Click Measurement";
            this.toolStripButtonMultiMeasurement.ToolTipText = "Multi Click Measurement module";
            this.toolStripButtonMultiMeasurement.Click += new System.EventHandler(this.toolStripButtonMultiMeasurement_Click);
            // 
            // toolStripButtonIRColoring
            // 
            this.toolStripButtonIRColoring.CheckOnClick = true;
            this.toolStripButtonIRColoring.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonIRColoring.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonIRColoring.Image")));
            this.toolStripButtonIRColoring.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonIRColoring.Name = "toolStripButtonIRColoring";
            this.toolStripButtonIRColoring.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonIRColoring.Text = "IR Thermal Imaging";
            this.toolStripButtonIRColoring.Click += new System.EventHandler(this.toolStripButtonIRColoring_Click);
            // 
            // toolStripButtonImmersive
            // 
            this.toolStripButtonImmersive.CheckOnClick = true;
            this.toolStripButtonImmersive.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonImmersive.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonImmersive.Image")));
            this.toolStripButtonImmersive.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonImmersive.Name = "toolStripButtonImmersive";
            this.toolStripButtonImmersive.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonImmersive.Text = "Immersive View Builder module";
            this.toolStripButtonImmersive.Click += new System.EventHandler(this.toolStripButtonImmersive_Click);
            // 
            // toolStripButtonAnnotation
            // 
            this.toolStripButtonAnnotation.CheckOnClick = true;
            this.toolStripButtonAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAnnotation.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAnnotation.Image")));
            this.toolStripButtonAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAnnotation.Name = "toolStripButtonAnnotation";
            this.toolStripButtonAnnotation.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonAnnotation.Text = "Annotation module";
            this.toolStripButtonAnnotation.Click += new System.EventHandler(this.toolStripButtonAnnotation_Click);
            // 
            // surfaceModuleButton
            // 
            this.surfaceModuleButton.CheckOnClick = true;
            this.surfaceModuleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.surfaceModuleButton.Image = ((System.Drawing.Image)(resources.GetObject("surfaceModuleButton.Image")));
            this.surfaceModuleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.surfaceModuleButton.Name = "surfaceModuleButton";
            this.surfaceModuleButton.Size = new System.Drawing.Size(36, 36);
            this.surfaceModuleButton.Text = "Surface";
            this.surfaceModuleButton.CheckedChanged += new System.EventHandler(this.surfaceModuleButton_CheckedChanged);
            // 
            // orthoProjectionModuleButton
            // 
            this.orthoProjectionModuleButton.CheckOnClick = true;
            this.orthoProjectionModuleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.orthoProjectionModuleButton.Image = ((System.Drawing.Image)(resources.GetObject("orthoProjectionModuleButton.Image")));
            this.orthoProjectionModuleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.orthoProjectionModuleButton.Name = "orthoProjectionModuleButton";
            this.orthoProjectionModuleButton.Size = new System.Drawing.Size(36, 36);
            this.orthoProjectionModuleButton.Text = "Ortho projection (Hold left shift to create rectangle in view)";
            this.orthoProjectionModuleButton.CheckedChanged += new System.EventHandler(this.orthoProjectionModuleButton_CheckedChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 39);
            // 
            // toolStripButtonCompass
            // 
            this.toolStripButtonCompass.CheckOnClick = true;
            this.toolStripButtonCompass.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCompass.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonCompass.Image")));
            this.toolStripButtonCompass.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonCompass.Name = "toolStripButtonCompass";
            this.toolStripButtonCompass.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonCompass.Text = "Compass";
            this.toolStripButtonCompass.ToolTipText = "Show compass ";
            this.toolStripButtonCompass.Click += new System.EventHandler(this.toolStripButtonCompass_Click);
            // 
            // toolStripButtonAxis
            // 
            this.toolStripButtonAxis.CheckOnClick = true;
            this.toolStripButtonAxis.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAxis.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAxis.Image")));
            this.toolStripButtonAxis.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAxis.Name = "toolStripButtonAxis";
            this.toolStripButtonAxis.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonAxis.Text = "Axis Layer";
            this.toolStripButtonAxis.ToolTipText = "Show alignment axis";
            this.toolStripButtonAxis.Click += new System.EventHandler(this.toolStripButtonAxis_Click);
            // 
            // toolStripButtonLayerScripts
            // 
            this.toolStripButtonLayerScripts.CheckOnClick = true;
            this.toolStripButtonLayerScripts.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonLayerScripts.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonLayerScripts.Image")));
            this.toolStripButtonLayerScripts.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonLayerScripts.Name = "toolStripButtonLayerScripts";
            this.toolStripButtonLayerScripts.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonLayerScripts.Text = "Scripts";
            this.toolStripButtonLayerScripts.ToolTipText = "Execute Layer Scripts";
            this.toolStripButtonLayerScripts.Click += new System.EventHandler(this.toolStripButtonLayerScripts_Click);
            // 
            // toolStripButtonSensorData
            // 
            this.toolStripButtonSensorData.CheckOnClick = true;
            this.toolStripButtonSensorData.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSensorData.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonSensorData.Image")));
            this.toolStripButtonSensorData.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonSensorData.Name = "toolStripButtonSensorData";
            this.toolStripButtonSensorData.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonSensorData.Text = "Add Sensor Data";
            this.toolStripButtonSensorData.ToolTipText = "Add Sensor Data";
            this.toolStripButtonSensorData.Click += new System.EventHandler(this.toolStripButtonSensorData_Click);
            // 
            // toolStripButtonViewFeatures3D
            // 
            this.toolStripButtonViewFeatures3D.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonViewFeatures3D.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonViewFeatures3D.Image")));
            this.toolStripButtonViewFeatures3D.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonViewFeatures3D.Name = "toolStripButtonViewFeatures3D";
            this.toolStripButtonViewFeatures3D.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonViewFeatures3D.Text = "View Selected Features in 3D";
            this.toolStripButtonViewFeatures3D.Click += new System.EventHandler(this.toolStripButtonViewFeatures3D_Click);
            // 
            // toolStripButtonTravelPathDesign
            // 
            this.toolStripButtonTravelPathDesign.CheckOnClick = true;
            this.toolStripButtonTravelPathDesign.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonTravelPathDesign.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonTravelPathDesign.Image")));
            this.toolStripButtonTravelPathDesign.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonTravelPathDesign.Name = "toolStripButtonTravelPathDesign";
            this.toolStripButtonTravelPathDesign.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonTravelPathDesign.Text = "Travelpath Designer";
            this.toolStripButtonTravelPathDesign.Click += new System.EventHandler(this.toolStripButtonTravelPathDesign_Click);
            // 
            // toolStripButtonGridPositioning
            // 
            this.toolStripButtonGridPositioning.CheckOnClick = true;
            this.toolStripButtonGridPositioning.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonGridPositioning.DoubleClickEnabled = true;
            this.toolStripButtonGridPositioning.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonGridPositioning.Image")));
            this.toolStripButtonGridPositioning.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonGridPositioning.Name = "toolStripButtonGridPositioning";
            this.toolStripButtonGridPositioning.Size = new System.Drawing.Size(36, 36);
            this.toolStripButtonGridPositioning.Text = "toolStripButtonGridPositioning";
            this.toolStripButtonGridPositioning.ToolTipText = "Position Grid Travelpath";
            this.toolStripButtonGridPositioning.Click += new System.EventHandler(this.toolStripButtonGridPositioning_Click);
            // 
            // variableHeightToolstripButton
            // 
            this.variableHeightToolstripButton.CheckOnClick = true;
            this.variableHeightToolstripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.variableHeightToolstripButton.DoubleClickEnabled = true;
            this.variableHeightToolstripButton.Image = global::Core.Utils.UserControls.Properties.Resources.arrow_up;
            this.variableHeightToolstripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.variableHeightToolstripButton.Name = "variableHeightToolstripButton";
            this.variableHeightToolstripButton.Size = new System.Drawing.Size(36, 36);
            this.variableHeightToolstripButton.Text = "variableHeightToolstripButton";
            this.variableHeightToolstripButton.ToolTipText = "Variable Height Measurement";
            this.variableHeightToolstripButton.Click += new System.EventHandler(this.variableHeightToolstripButton_Click);
            // 
            // ModulesToolStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "ModulesToolStrip";
            this.Size = new System.Drawing.Size(979, 300);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonLayerEdit;
		private System.Windows.Forms.ToolStripButton toolStripButtonCompass;
        private System.Windows.Forms.ToolStripButton toolStripButtonAxis;
        private System.Windows.Forms.ToolStripButton toolStripButtonLayerManager;
        private System.Windows.Forms.ToolStripButton toolStripButtonMultiMeasurement;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonIRColoring;
        private System.Windows.Forms.ToolStripButton toolStripButtonImmersive;
        private System.Windows.Forms.ToolStripButton toolStripButtonAnnotation;
        private System.Windows.Forms.ToolStripButton toolStripButtonLayerScripts;
        private System.Windows.Forms.ToolStripButton surfaceModuleButton;
        private System.Windows.Forms.ToolStripButton orthoProjectionModuleButton;
        private System.Windows.Forms.ToolStripButton toolStripButtonSensorData;
		private System.Windows.Forms.ToolStripButton toolStripButtonViewFeatures3D;
		private System.Windows.Forms.ToolStripButton toolStripButtonTravelPathDesign;
        private System.Windows.Forms.ToolStripButton toolStripButtonGridPositioning;
        private System.Windows.Forms.ToolStripButton variableHeightToolstripButton;
    }
}
