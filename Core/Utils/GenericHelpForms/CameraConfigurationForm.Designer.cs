namespace Core.Utils.GenericHelpForms
{
    partial class CameraConfigurationForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.cmsSensorEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmsSensorEdit_New = new System.Windows.Forms.ToolStripMenuItem();
            this.cmsSensorEdit_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.label6 = new System.Windows.Forms.Label();
            this.tbGlobalYaw = new System.Windows.Forms.TrackBar();
            this.cbCameraSelect = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbApplyToAll = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnSave = new System.Windows.Forms.Button();
            this.btReset = new System.Windows.Forms.Button();
            this.cbShowAxis = new System.Windows.Forms.CheckBox();
            this.cbCameraIndicator = new System.Windows.Forms.CheckBox();
            this.chbShowCrossLayer = new System.Windows.Forms.CheckBox();
            this.bCreateNewVC = new System.Windows.Forms.Button();
            this.tabJPEG = new System.Windows.Forms.TabPage();
            this.gbAdjustJPEGSettings = new System.Windows.Forms.GroupBox();
            this.bAcceptJPEGSettings = new System.Windows.Forms.Button();
            this.pbJPEGResult = new System.Windows.Forms.PictureBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.rbScaleFactor4 = new System.Windows.Forms.RadioButton();
            this.rbScaleFactor2 = new System.Windows.Forms.RadioButton();
            this.rbScaleFactor1 = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.rbSmoothDisabled = new System.Windows.Forms.RadioButton();
            this.rbSmoothEnabled = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.rbOnePassDisabled = new System.Windows.Forms.RadioButton();
            this.rbOnePassEnabled = new System.Windows.Forms.RadioButton();
            this.tabSensorControl = new System.Windows.Forms.TabPage();
            this.bAcceptSensorChanges = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tvSensor = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tvCameraServer = new System.Windows.Forms.TreeView();
            this.tabCameraSettings = new System.Windows.Forms.TabPage();
            this.bAcceptChanges = new System.Windows.Forms.Button();
            this.gbSelectedCam = new System.Windows.Forms.GroupBox();
            this.cbManualSelectCams = new System.Windows.Forms.CheckBox();
            this.lCamName = new System.Windows.Forms.Label();
            this.tbCamName = new System.Windows.Forms.TextBox();
            this.cbCameraSelected = new System.Windows.Forms.CheckBox();
            this.gbAvailableCams = new System.Windows.Forms.GroupBox();
            this.tabCameraOrder = new System.Windows.Forms.TabPage();
            this.cameraOrderControl = new CameraOrderControl();
            this.tabPageCameraLensInfo = new System.Windows.Forms.TabPage();
            this.pnlCameraLensConfig = new System.Windows.Forms.Panel();
            this.btCancel = new System.Windows.Forms.Button();
            this.btSaveCameraConfiguration = new System.Windows.Forms.Button();
            this.btConfigureNewCamera = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.cbCameraConfigurations = new System.Windows.Forms.ComboBox();
            this.btConfigureNewLens = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.cbLensConfigurations = new System.Windows.Forms.ComboBox();
            this.label15 = new System.Windows.Forms.Label();
            this.tbCameraLensConfigName = new System.Windows.Forms.TextBox();
            this.btConfigure = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.cbCameraLensConfiguration = new System.Windows.Forms.ComboBox();
            this.tabPageGlobalSettings = new System.Windows.Forms.TabPage();
            this.label24 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label33 = new System.Windows.Forms.Label();
            this.tbK2 = new System.Windows.Forms.TrackBar();
            this.tbK1 = new System.Windows.Forms.TrackBar();
            this.label32 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.chkVerticalFlip = new System.Windows.Forms.CheckBox();
            this.chkHorizontalFlip = new System.Windows.Forms.CheckBox();
            this.label26 = new System.Windows.Forms.Label();
            this.tbRoll = new System.Windows.Forms.TrackBar();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.tbyfov = new System.Windows.Forms.TrackBar();
            this.tbhfov = new System.Windows.Forms.TrackBar();
            this.tbPitch = new System.Windows.Forms.TrackBar();
            this.tbYaw = new System.Windows.Forms.TrackBar();
            this.label7 = new System.Windows.Forms.Label();
            this.tbDist = new System.Windows.Forms.TrackBar();
            this.label18 = new System.Windows.Forms.Label();
            this.tbWidth = new System.Windows.Forms.TrackBar();
            this.cbRenderExternal = new System.Windows.Forms.CheckBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.cmsSensorEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbGlobalYaw)).BeginInit();
            this.tabJPEG.SuspendLayout();
            this.gbAdjustJPEGSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbJPEGResult)).BeginInit();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabSensorControl.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabCameraSettings.SuspendLayout();
            this.gbSelectedCam.SuspendLayout();
            this.tabCameraOrder.SuspendLayout();
            this.tabPageCameraLensInfo.SuspendLayout();
            this.pnlCameraLensConfig.SuspendLayout();
            this.tabPageGlobalSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbK2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbK1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbRoll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbyfov)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbhfov)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbYaw)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDist)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWidth)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmsSensorEdit
            // 
            this.cmsSensorEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmsSensorEdit_New,
            this.cmsSensorEdit_Delete});
            this.cmsSensorEdit.Name = "cmsSensorEdit";
            this.cmsSensorEdit.Size = new System.Drawing.Size(108, 48);
            this.cmsSensorEdit.Text = "Sensor Edit";
            // 
            // cmsSensorEdit_New
            // 
            this.cmsSensorEdit_New.Name = "cmsSensorEdit_New";
            this.cmsSensorEdit_New.Size = new System.Drawing.Size(107, 22);
            this.cmsSensorEdit_New.Text = "New";
            this.cmsSensorEdit_New.Click += new System.EventHandler(this.cmsSensorEdit_New_Click);
            // 
            // cmsSensorEdit_Delete
            // 
            this.cmsSensorEdit_Delete.Enabled = false;
            this.cmsSensorEdit_Delete.Name = "cmsSensorEdit_Delete";
            this.cmsSensorEdit_Delete.Size = new System.Drawing.Size(107, 22);
            this.cmsSensorEdit_Delete.Text = "Delete";
            this.cmsSensorEdit_Delete.Click += new System.EventHandler(this.cmsSensorEdit_Delete_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label6.Location = new System.Drawing.Point(524, 20);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(177, 20);
            this.label6.TabIndex = 46;
            this.label6.Text = "global yaw correction";
            // 
            // tbGlobalYaw
            // 
            this.tbGlobalYaw.AutoSize = false;
            this.tbGlobalYaw.LargeChange = 2;
            this.tbGlobalYaw.Location = new System.Drawing.Point(358, 40);
            this.tbGlobalYaw.Maximum = 180;
            this.tbGlobalYaw.Minimum = -180;
            this.tbGlobalYaw.Name = "tbGlobalYaw";
            this.tbGlobalYaw.Size = new System.Drawing.Size(508, 34);
            this.tbGlobalYaw.TabIndex = 45;
            this.tbGlobalYaw.Scroll += new System.EventHandler(this.tbGlobalYaw_Scroll);
            // 
            // cbCameraSelect
            // 
            this.cbCameraSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCameraSelect.FormattingEnabled = true;
            this.cbCameraSelect.Location = new System.Drawing.Point(147, 7);
            this.cbCameraSelect.Name = "cbCameraSelect";
            this.cbCameraSelect.Size = new System.Drawing.Size(121, 21);
            this.cbCameraSelect.TabIndex = 44;
            this.cbCameraSelect.SelectedIndexChanged += new System.EventHandler(this.cbCameraSelect_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(12, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(132, 20);
            this.label1.TabIndex = 43;
            this.label1.Text = "Select Camera ";
            // 
            // cbApplyToAll
            // 
            this.cbApplyToAll.AutoSize = true;
            this.cbApplyToAll.Location = new System.Drawing.Point(276, 9);
            this.cbApplyToAll.Name = "cbApplyToAll";
            this.cbApplyToAll.Size = new System.Drawing.Size(76, 17);
            this.cbApplyToAll.TabIndex = 47;
            this.cbApplyToAll.Text = "apply to all";
            this.cbApplyToAll.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(0, 192, 0);
            this.btnSave.Location = new System.Drawing.Point(872, 44);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 55);
            this.btnSave.TabIndex = 49;
            this.btnSave.Text = "Save";
            this.btnSave.UseVisualStyleBackColor = false;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btReset
            // 
            this.btReset.BackColor = System.Drawing.Color.FromArgb(192, 64, 0);
            this.btReset.Location = new System.Drawing.Point(872, 8);
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(75, 31);
            this.btReset.TabIndex = 48;
            this.btReset.Text = "Reset";
            this.btReset.UseVisualStyleBackColor = false;
            this.btReset.Visible = false;
            // 
            // cbShowAxis
            // 
            this.cbShowAxis.AutoSize = true;
            this.cbShowAxis.Location = new System.Drawing.Point(12, 48);
            this.cbShowAxis.Name = "cbShowAxis";
            this.cbShowAxis.Size = new System.Drawing.Size(72, 17);
            this.cbShowAxis.TabIndex = 51;
            this.cbShowAxis.Text = "show axis";
            this.cbShowAxis.UseVisualStyleBackColor = true;
            this.cbShowAxis.CheckedChanged += new System.EventHandler(this.cbShowAxis_CheckedChanged);
            // 
            // cbCameraIndicator
            // 
            this.cbCameraIndicator.AutoSize = true;
            this.cbCameraIndicator.Location = new System.Drawing.Point(111, 48);
            this.cbCameraIndicator.Name = "cbCameraIndicator";
            this.cbCameraIndicator.Size = new System.Drawing.Size(109, 17);
            this.cbCameraIndicator.TabIndex = 52;
            this.cbCameraIndicator.Text = "show camera info";
            this.cbCameraIndicator.UseVisualStyleBackColor = true;
            this.cbCameraIndicator.CheckedChanged += new System.EventHandler(this.cbCameraIndicator_CheckedChanged);
            // 
            // chbShowCrossLayer
            // 
            this.chbShowCrossLayer.AutoSize = true;
            this.chbShowCrossLayer.Location = new System.Drawing.Point(247, 48);
            this.chbShowCrossLayer.Name = "chbShowCrossLayer";
            this.chbShowCrossLayer.Size = new System.Drawing.Size(104, 17);
            this.chbShowCrossLayer.TabIndex = 53;
            this.chbShowCrossLayer.Text = "show cross layer";
            this.chbShowCrossLayer.UseVisualStyleBackColor = true;
            this.chbShowCrossLayer.CheckedChanged += new System.EventHandler(this.chbShowCrossLayer_CheckedChanged);
            // 
            // bCreateNewVC
            // 
            this.bCreateNewVC.BackColor = System.Drawing.Color.White;
            this.bCreateNewVC.Location = new System.Drawing.Point(737, 8);
            this.bCreateNewVC.Name = "bCreateNewVC";
            this.bCreateNewVC.Size = new System.Drawing.Size(129, 32);
            this.bCreateNewVC.TabIndex = 70;
            this.bCreateNewVC.Text = "Create New virual cam";
            this.bCreateNewVC.UseVisualStyleBackColor = false;
            // 
            // tabJPEG
            // 
            this.tabJPEG.Controls.Add(this.gbAdjustJPEGSettings);
            this.tabJPEG.Location = new System.Drawing.Point(4, 22);
            this.tabJPEG.Name = "tabJPEG";
            this.tabJPEG.Padding = new System.Windows.Forms.Padding(3);
            this.tabJPEG.Size = new System.Drawing.Size(926, 536);
            this.tabJPEG.TabIndex = 8;
            this.tabJPEG.Text = "JPEG Settings";
            this.tabJPEG.UseVisualStyleBackColor = true;
            // 
            // gbAdjustJPEGSettings
            // 
            this.gbAdjustJPEGSettings.Controls.Add(this.bAcceptJPEGSettings);
            this.gbAdjustJPEGSettings.Controls.Add(this.pbJPEGResult);
            this.gbAdjustJPEGSettings.Controls.Add(this.groupBox6);
            this.gbAdjustJPEGSettings.Controls.Add(this.groupBox5);
            this.gbAdjustJPEGSettings.Controls.Add(this.groupBox4);
            this.gbAdjustJPEGSettings.Location = new System.Drawing.Point(6, 3);
            this.gbAdjustJPEGSettings.Name = "gbAdjustJPEGSettings";
            this.gbAdjustJPEGSettings.Size = new System.Drawing.Size(731, 365);
            this.gbAdjustJPEGSettings.TabIndex = 0;
            this.gbAdjustJPEGSettings.TabStop = false;
            this.gbAdjustJPEGSettings.Text = "Adjust JPEG settings";
            // 
            // bAcceptJPEGSettings
            // 
            this.bAcceptJPEGSettings.Location = new System.Drawing.Point(15, 282);
            this.bAcceptJPEGSettings.Name = "bAcceptJPEGSettings";
            this.bAcceptJPEGSettings.Size = new System.Drawing.Size(96, 40);
            this.bAcceptJPEGSettings.TabIndex = 4;
            this.bAcceptJPEGSettings.Text = "Accept JPEG settings";
            this.bAcceptJPEGSettings.UseVisualStyleBackColor = true;
            this.bAcceptJPEGSettings.Click += new System.EventHandler(this.bAcceptJPEGSettings_Click);
            // 
            // pbJPEGResult
            // 
            this.pbJPEGResult.Location = new System.Drawing.Point(133, 19);
            this.pbJPEGResult.MaximumSize = new System.Drawing.Size(592, 340);
            this.pbJPEGResult.MinimumSize = new System.Drawing.Size(592, 340);
            this.pbJPEGResult.Name = "pbJPEGResult";
            this.pbJPEGResult.Size = new System.Drawing.Size(592, 340);
            this.pbJPEGResult.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbJPEGResult.TabIndex = 2;
            this.pbJPEGResult.TabStop = false;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.rbScaleFactor4);
            this.groupBox6.Controls.Add(this.rbScaleFactor2);
            this.groupBox6.Controls.Add(this.rbScaleFactor1);
            this.groupBox6.Location = new System.Drawing.Point(15, 177);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(96, 93);
            this.groupBox6.TabIndex = 3;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Scale Factor";
            // 
            // rbScaleFactor4
            // 
            this.rbScaleFactor4.AutoSize = true;
            this.rbScaleFactor4.Checked = true;
            this.rbScaleFactor4.Location = new System.Drawing.Point(6, 65);
            this.rbScaleFactor4.Name = "rbScaleFactor4";
            this.rbScaleFactor4.Size = new System.Drawing.Size(31, 17);
            this.rbScaleFactor4.TabIndex = 3;
            this.rbScaleFactor4.TabStop = true;
            this.rbScaleFactor4.Text = "4";
            this.rbScaleFactor4.UseVisualStyleBackColor = true;
            this.rbScaleFactor4.CheckedChanged += new System.EventHandler(this.rbScaleFactor4_CheckedChanged);
            // 
            // rbScaleFactor2
            // 
            this.rbScaleFactor2.AutoSize = true;
            this.rbScaleFactor2.Location = new System.Drawing.Point(6, 42);
            this.rbScaleFactor2.Name = "rbScaleFactor2";
            this.rbScaleFactor2.Size = new System.Drawing.Size(31, 17);
            this.rbScaleFactor2.TabIndex = 2;
            this.rbScaleFactor2.Text = "2";
            this.rbScaleFactor2.UseVisualStyleBackColor = true;
            this.rbScaleFactor2.CheckedChanged += new System.EventHandler(this.rbScaleFactor2_CheckedChanged);
            // 
            // rbScaleFactor1
            // 
            this.rbScaleFactor1.AutoSize = true;
            this.rbScaleFactor1.Location = new System.Drawing.Point(6, 19);
            this.rbScaleFactor1.Name = "rbScaleFactor1";
            this.rbScaleFactor1.Size = new System.Drawing.Size(31, 17);
            this.rbScaleFactor1.TabIndex = 0;
            this.rbScaleFactor1.Text = "1";
            this.rbScaleFactor1.UseVisualStyleBackColor = true;
            this.rbScaleFactor1.CheckedChanged += new System.EventHandler(this.rbScaleFactor1_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.rbSmoothDisabled);
            this.groupBox5.Controls.Add(this.rbSmoothEnabled);
            this.groupBox5.Location = new System.Drawing.Point(15, 98);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(96, 67);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Smooth";
            // 
            // rbSmoothDisabled
            // 
            this.rbSmoothDisabled.AutoSize = true;
            this.rbSmoothDisabled.Checked = true;
            this.rbSmoothDisabled.Location = new System.Drawing.Point(6, 42);
            this.rbSmoothDisabled.Name = "rbSmoothDisabled";
            this.rbSmoothDisabled.Size = new System.Drawing.Size(66, 17);
            this.rbSmoothDisabled.TabIndex = 1;
            this.rbSmoothDisabled.TabStop = true;
            this.rbSmoothDisabled.Text = "Disabled";
            this.rbSmoothDisabled.UseVisualStyleBackColor = true;
            // 
            // rbSmoothEnabled
            // 
            this.rbSmoothEnabled.AutoSize = true;
            this.rbSmoothEnabled.Location = new System.Drawing.Point(6, 19);
            this.rbSmoothEnabled.Name = "rbSmoothEnabled";
            this.rbSmoothEnabled.Size = new System.Drawing.Size(64, 17);
            this.rbSmoothEnabled.TabIndex = 0;
            this.rbSmoothEnabled.Text = "Enabled";
            this.rbSmoothEnabled.UseVisualStyleBackColor = true;
            this.rbSmoothEnabled.CheckedChanged += new System.EventHandler(this.rbSmoothEnabled_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.rbOnePassDisabled);
            this.groupBox4.Controls.Add(this.rbOnePassEnabled);
            this.groupBox4.Location = new System.Drawing.Point(15, 19);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(96, 67);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "One Pass";
            // 
            // rbOnePassDisabled
            // 
            this.rbOnePassDisabled.AutoSize = true;
            this.rbOnePassDisabled.Checked = true;
            this.rbOnePassDisabled.Location = new System.Drawing.Point(6, 42);
            this.rbOnePassDisabled.Name = "rbOnePassDisabled";
            this.rbOnePassDisabled.Size = new System.Drawing.Size(66, 17);
            this.rbOnePassDisabled.TabIndex = 1;
            this.rbOnePassDisabled.TabStop = true;
            this.rbOnePassDisabled.Text = "Disabled";
            this.rbOnePassDisabled.UseVisualStyleBackColor = true;
            // 
            // rbOnePassEnabled
            // 
            this.rbOnePassEnabled.AutoSize = true;
            this.rbOnePassEnabled.Location = new System.Drawing.Point(6, 19);
            this.rbOnePassEnabled.Name = "rbOnePassEnabled";
            this.rbOnePassEnabled.Size = new System.Drawing.Size(64, 17);
            this.rbOnePassEnabled.TabIndex = 0;
            this.rbOnePassEnabled.Text = "Enabled";
            this.rbOnePassEnabled.UseVisualStyleBackColor = true;
            this.rbOnePassEnabled.CheckedChanged += new System.EventHandler(this.rbOnePassEnabled_CheckedChanged);
            // 
            // tabSensorControl
            // 
            this.tabSensorControl.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabSensorControl.ContextMenuStrip = this.cmsSensorEdit;
            this.tabSensorControl.Controls.Add(this.bAcceptSensorChanges);
            this.tabSensorControl.Controls.Add(this.groupBox1);
            this.tabSensorControl.Controls.Add(this.groupBox2);
            this.tabSensorControl.Location = new System.Drawing.Point(4, 22);
            this.tabSensorControl.Name = "tabSensorControl";
            this.tabSensorControl.Padding = new System.Windows.Forms.Padding(3);
            this.tabSensorControl.Size = new System.Drawing.Size(926, 536);
            this.tabSensorControl.TabIndex = 7;
            this.tabSensorControl.Text = "Create Sensor Control";
            this.tabSensorControl.UseVisualStyleBackColor = true;
            // 
            // bAcceptSensorChanges
            // 
            this.bAcceptSensorChanges.Location = new System.Drawing.Point(475, 486);
            this.bAcceptSensorChanges.Name = "bAcceptSensorChanges";
            this.bAcceptSensorChanges.Size = new System.Drawing.Size(445, 32);
            this.bAcceptSensorChanges.TabIndex = 6;
            this.bAcceptSensorChanges.Text = "Accept changes";
            this.bAcceptSensorChanges.UseVisualStyleBackColor = true;
            this.bAcceptSensorChanges.Click += new System.EventHandler(this.bAcceptSensorChanges_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.tvSensor);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox1.Location = new System.Drawing.Point(239, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(233, 530);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Sensor";
            // 
            // tvSensor
            // 
            this.tvSensor.AllowDrop = true;
            this.tvSensor.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvSensor.Location = new System.Drawing.Point(3, 16);
            this.tvSensor.Name = "tvSensor";
            this.tvSensor.Size = new System.Drawing.Size(227, 511);
            this.tvSensor.TabIndex = 0;
            this.tvSensor.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvSensor_AfterLabelEdit);
            this.tvSensor.NodeMouseHover += new System.Windows.Forms.TreeNodeMouseHoverEventHandler(this.tvSensor_NodeMouseHover);
            this.tvSensor.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvSensor_DragDrop);
            this.tvSensor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvSensor_MouseDown);
            this.tvSensor.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvSensor_DragEnter);
            this.tvSensor.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvSensor_NodeMouseClick);
            this.tvSensor.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvSensor_ItemDrag);
            this.tvSensor.DragOver += new System.Windows.Forms.DragEventHandler(this.tvSensor_DragOver);
            // 
            // groupBox2
            // 
            this.groupBox2.AutoSize = true;
            this.groupBox2.Controls.Add(this.tvCameraServer);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Left;
            this.groupBox2.Location = new System.Drawing.Point(3, 3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(236, 530);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Camera ";
            // 
            // tvCameraServer
            // 
            this.tvCameraServer.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvCameraServer.Location = new System.Drawing.Point(3, 16);
            this.tvCameraServer.Name = "tvCameraServer";
            this.tvCameraServer.Size = new System.Drawing.Size(230, 511);
            this.tvCameraServer.TabIndex = 4;
            this.tvCameraServer.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvCameraServer_DragDrop);
            this.tvCameraServer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvCameraServer_MouseDown);
            this.tvCameraServer.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvCameraServer_DragEnter);
            this.tvCameraServer.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvCameraServer_ItemDrag);
            // 
            // tabCameraSettings
            // 
            this.tabCameraSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabCameraSettings.Controls.Add(this.bAcceptChanges);
            this.tabCameraSettings.Controls.Add(this.gbSelectedCam);
            this.tabCameraSettings.Controls.Add(this.gbAvailableCams);
            this.tabCameraSettings.Location = new System.Drawing.Point(4, 22);
            this.tabCameraSettings.Name = "tabCameraSettings";
            this.tabCameraSettings.Size = new System.Drawing.Size(926, 536);
            this.tabCameraSettings.TabIndex = 6;
            this.tabCameraSettings.Text = "Edit Camera Name";
            this.tabCameraSettings.UseVisualStyleBackColor = true;
            // 
            // bAcceptChanges
            // 
            this.bAcceptChanges.Location = new System.Drawing.Point(390, 485);
            this.bAcceptChanges.Name = "bAcceptChanges";
            this.bAcceptChanges.Size = new System.Drawing.Size(533, 38);
            this.bAcceptChanges.TabIndex = 2;
            this.bAcceptChanges.Text = "Accept Changes";
            this.bAcceptChanges.UseVisualStyleBackColor = true;
            this.bAcceptChanges.Click += new System.EventHandler(this.bAcceptChanges_Click);
            // 
            // gbSelectedCam
            // 
            this.gbSelectedCam.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gbSelectedCam.Controls.Add(this.cbManualSelectCams);
            this.gbSelectedCam.Controls.Add(this.lCamName);
            this.gbSelectedCam.Controls.Add(this.tbCamName);
            this.gbSelectedCam.Controls.Add(this.cbCameraSelected);
            this.gbSelectedCam.Location = new System.Drawing.Point(3, 464);
            this.gbSelectedCam.Name = "gbSelectedCam";
            this.gbSelectedCam.Size = new System.Drawing.Size(381, 69);
            this.gbSelectedCam.TabIndex = 5;
            this.gbSelectedCam.TabStop = false;
            this.gbSelectedCam.Text = "Selected Cam";
            // 
            // cbManualSelectCams
            // 
            this.cbManualSelectCams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbManualSelectCams.AutoSize = true;
            this.cbManualSelectCams.Location = new System.Drawing.Point(149, 42);
            this.cbManualSelectCams.Name = "cbManualSelectCams";
            this.cbManualSelectCams.Size = new System.Drawing.Size(128, 17);
            this.cbManualSelectCams.TabIndex = 6;
            this.cbManualSelectCams.Text = "Select Cams Manualy";
            this.cbManualSelectCams.UseVisualStyleBackColor = true;
            this.cbManualSelectCams.CheckedChanged += new System.EventHandler(this.cbManualSelectCams_CheckedChanged);
            // 
            // lCamName
            // 
            this.lCamName.AutoSize = true;
            this.lCamName.Location = new System.Drawing.Point(12, 21);
            this.lCamName.Name = "lCamName";
            this.lCamName.Size = new System.Drawing.Size(92, 13);
            this.lCamName.TabIndex = 3;
            this.lCamName.Text = "Rename Camera :";
            // 
            // tbCamName
            // 
            this.tbCamName.Location = new System.Drawing.Point(110, 21);
            this.tbCamName.Name = "tbCamName";
            this.tbCamName.Size = new System.Drawing.Size(265, 20);
            this.tbCamName.TabIndex = 1;
            // 
            // cbCameraSelected
            // 
            this.cbCameraSelected.AutoSize = true;
            this.cbCameraSelected.Location = new System.Drawing.Point(13, 42);
            this.cbCameraSelected.Name = "cbCameraSelected";
            this.cbCameraSelected.Size = new System.Drawing.Size(107, 17);
            this.cbCameraSelected.TabIndex = 0;
            this.cbCameraSelected.Text = "Camera Selected";
            this.cbCameraSelected.UseVisualStyleBackColor = true;
            // 
            // gbAvailableCams
            // 
            this.gbAvailableCams.AutoSize = true;
            this.gbAvailableCams.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbAvailableCams.Location = new System.Drawing.Point(0, 0);
            this.gbAvailableCams.Name = "gbAvailableCams";
            this.gbAvailableCams.Padding = new System.Windows.Forms.Padding(5);
            this.gbAvailableCams.Size = new System.Drawing.Size(926, 9);
            this.gbAvailableCams.TabIndex = 1;
            this.gbAvailableCams.TabStop = false;
            this.gbAvailableCams.Text = "Available Cams";
            // 
            // cameraOrderControl
            // 
            this.cameraOrderControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cameraOrderControl.CameraOrderChanged = null;
            this.cameraOrderControl.Location = new System.Drawing.Point(0, 3);
            this.cameraOrderControl.Name = "cameraOrderControl";
            this.cameraOrderControl.Size = new System.Drawing.Size(926, 530);
            this.cameraOrderControl.TabIndex = 2;
            // 
            // tabCameraOrder
            // 
            this.tabCameraOrder.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabCameraOrder.Controls.Add(this.cameraOrderControl);
            this.tabCameraOrder.Location = new System.Drawing.Point(4, 22);
            this.tabCameraOrder.Name = "tabCameraOrder";
            this.tabCameraOrder.Size = new System.Drawing.Size(926, 536);
            this.tabCameraOrder.TabIndex = 3;
            this.tabCameraOrder.Text = "Camera DiplayOrder";
            this.tabCameraOrder.UseVisualStyleBackColor = true;
            // 
            // tabPageCameraLensInfo
            // 
            this.tabPageCameraLensInfo.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageCameraLensInfo.Controls.Add(this.pnlCameraLensConfig);
            this.tabPageCameraLensInfo.Controls.Add(this.btConfigure);
            this.tabPageCameraLensInfo.Controls.Add(this.label14);
            this.tabPageCameraLensInfo.Controls.Add(this.cbCameraLensConfiguration);
            this.tabPageCameraLensInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageCameraLensInfo.Name = "tabPageCameraLensInfo";
            this.tabPageCameraLensInfo.Size = new System.Drawing.Size(926, 536);
            this.tabPageCameraLensInfo.TabIndex = 4;
            this.tabPageCameraLensInfo.Text = "Add Camera & Lens Settings";
            this.tabPageCameraLensInfo.UseVisualStyleBackColor = true;
            // 
            // pnlCameraLensConfig
            // 
            this.pnlCameraLensConfig.Controls.Add(this.btCancel);
            this.pnlCameraLensConfig.Controls.Add(this.btSaveCameraConfiguration);
            this.pnlCameraLensConfig.Controls.Add(this.btConfigureNewCamera);
            this.pnlCameraLensConfig.Controls.Add(this.label17);
            this.pnlCameraLensConfig.Controls.Add(this.cbCameraConfigurations);
            this.pnlCameraLensConfig.Controls.Add(this.btConfigureNewLens);
            this.pnlCameraLensConfig.Controls.Add(this.label16);
            this.pnlCameraLensConfig.Controls.Add(this.cbLensConfigurations);
            this.pnlCameraLensConfig.Controls.Add(this.label15);
            this.pnlCameraLensConfig.Controls.Add(this.tbCameraLensConfigName);
            this.pnlCameraLensConfig.Location = new System.Drawing.Point(6, 41);
            this.pnlCameraLensConfig.Name = "pnlCameraLensConfig";
            this.pnlCameraLensConfig.Size = new System.Drawing.Size(919, 129);
            this.pnlCameraLensConfig.TabIndex = 6;
            this.pnlCameraLensConfig.Visible = false;
            // 
            // btCancel
            // 
            this.btCancel.Location = new System.Drawing.Point(259, 99);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(97, 23);
            this.btCancel.TabIndex = 13;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btSaveCameraConfiguration
            // 
            this.btSaveCameraConfiguration.Location = new System.Drawing.Point(362, 99);
            this.btSaveCameraConfiguration.Name = "btSaveCameraConfiguration";
            this.btSaveCameraConfiguration.Size = new System.Drawing.Size(97, 23);
            this.btSaveCameraConfiguration.TabIndex = 12;
            this.btSaveCameraConfiguration.Text = "Save";
            this.btSaveCameraConfiguration.UseVisualStyleBackColor = true;
            this.btSaveCameraConfiguration.Click += new System.EventHandler(this.btSaveCameraConfiguration_Click);
            // 
            // btConfigureNewCamera
            // 
            this.btConfigureNewCamera.Location = new System.Drawing.Point(362, 70);
            this.btConfigureNewCamera.Name = "btConfigureNewCamera";
            this.btConfigureNewCamera.Size = new System.Drawing.Size(97, 23);
            this.btConfigureNewCamera.TabIndex = 11;
            this.btConfigureNewCamera.Text = "Configure New";
            this.btConfigureNewCamera.UseVisualStyleBackColor = true;
            this.btConfigureNewCamera.Click += new System.EventHandler(this.btConfigureNewCamera_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(67, 75);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(106, 13);
            this.label17.TabIndex = 10;
            this.label17.Text = "camera configuration";
            // 
            // cbCameraConfigurations
            // 
            this.cbCameraConfigurations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCameraConfigurations.FormattingEnabled = true;
            this.cbCameraConfigurations.Location = new System.Drawing.Point(179, 71);
            this.cbCameraConfigurations.Name = "cbCameraConfigurations";
            this.cbCameraConfigurations.Size = new System.Drawing.Size(177, 21);
            this.cbCameraConfigurations.TabIndex = 9;
            this.cbCameraConfigurations.SelectedIndexChanged += new System.EventHandler(this.cbCameraConfigurations_SelectedIndexChanged);
            // 
            // btConfigureNewLens
            // 
            this.btConfigureNewLens.Location = new System.Drawing.Point(362, 41);
            this.btConfigureNewLens.Name = "btConfigureNewLens";
            this.btConfigureNewLens.Size = new System.Drawing.Size(97, 23);
            this.btConfigureNewLens.TabIndex = 8;
            this.btConfigureNewLens.Text = "Configure New";
            this.btConfigureNewLens.UseVisualStyleBackColor = true;
            this.btConfigureNewLens.Click += new System.EventHandler(this.btConfigureNewLens_Click);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(83, 45);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(90, 13);
            this.label16.TabIndex = 7;
            this.label16.Text = "lens configuration";
            // 
            // cbLensConfigurations
            // 
            this.cbLensConfigurations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLensConfigurations.FormattingEnabled = true;
            this.cbLensConfigurations.Location = new System.Drawing.Point(179, 42);
            this.cbLensConfigurations.Name = "cbLensConfigurations";
            this.cbLensConfigurations.Size = new System.Drawing.Size(177, 21);
            this.cbLensConfigurations.TabIndex = 6;
            this.cbLensConfigurations.SelectedIndexChanged += new System.EventHandler(this.cbLensConfigurations_SelectedIndexChanged);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(7, 14);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(166, 13);
            this.label15.TabIndex = 4;
            this.label15.Text = "camera && lens configuration name";
            // 
            // tbCameraLensConfigName
            // 
            this.tbCameraLensConfigName.Location = new System.Drawing.Point(179, 11);
            this.tbCameraLensConfigName.Name = "tbCameraLensConfigName";
            this.tbCameraLensConfigName.Size = new System.Drawing.Size(177, 20);
            this.tbCameraLensConfigName.TabIndex = 5;
            this.tbCameraLensConfigName.TextChanged += new System.EventHandler(this.tbCameraLensConfigName_TextChanged);
            // 
            // btConfigure
            // 
            this.btConfigure.Location = new System.Drawing.Point(368, 12);
            this.btConfigure.Name = "btConfigure";
            this.btConfigure.Size = new System.Drawing.Size(97, 23);
            this.btConfigure.TabIndex = 3;
            this.btConfigure.Text = "Configure New";
            this.btConfigure.UseVisualStyleBackColor = true;
            this.btConfigure.Click += new System.EventHandler(this.btConfigure_Click);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(42, 17);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(137, 13);
            this.label14.TabIndex = 2;
            this.label14.Text = "camera && lens configuration";
            // 
            // cbCameraLensConfiguration
            // 
            this.cbCameraLensConfiguration.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCameraLensConfiguration.FormattingEnabled = true;
            this.cbCameraLensConfiguration.Location = new System.Drawing.Point(185, 13);
            this.cbCameraLensConfiguration.Name = "cbCameraLensConfiguration";
            this.cbCameraLensConfiguration.Size = new System.Drawing.Size(177, 21);
            this.cbCameraLensConfiguration.TabIndex = 1;
            this.cbCameraLensConfiguration.SelectedIndexChanged += new System.EventHandler(this.cbCameraLensConfiguration_SelectedIndexChanged);
            // 
            // tabPageGlobalSettings
            // 
            this.tabPageGlobalSettings.BackColor = System.Drawing.Color.WhiteSmoke;
            this.tabPageGlobalSettings.Controls.Add(this.label24);
            this.tabPageGlobalSettings.Controls.Add(this.label25);
            this.tabPageGlobalSettings.Controls.Add(this.label33);
            this.tabPageGlobalSettings.Controls.Add(this.tbK2);
            this.tabPageGlobalSettings.Controls.Add(this.tbK1);
            this.tabPageGlobalSettings.Controls.Add(this.label32);
            this.tabPageGlobalSettings.Controls.Add(this.label31);
            this.tabPageGlobalSettings.Controls.Add(this.label19);
            this.tabPageGlobalSettings.Controls.Add(this.label20);
            this.tabPageGlobalSettings.Controls.Add(this.label21);
            this.tabPageGlobalSettings.Controls.Add(this.label22);
            this.tabPageGlobalSettings.Controls.Add(this.label23);
            this.tabPageGlobalSettings.Controls.Add(this.chkVerticalFlip);
            this.tabPageGlobalSettings.Controls.Add(this.chkHorizontalFlip);
            this.tabPageGlobalSettings.Controls.Add(this.label26);
            this.tabPageGlobalSettings.Controls.Add(this.tbRoll);
            this.tabPageGlobalSettings.Controls.Add(this.label27);
            this.tabPageGlobalSettings.Controls.Add(this.label28);
            this.tabPageGlobalSettings.Controls.Add(this.label29);
            this.tabPageGlobalSettings.Controls.Add(this.label30);
            this.tabPageGlobalSettings.Controls.Add(this.tbyfov);
            this.tabPageGlobalSettings.Controls.Add(this.tbhfov);
            this.tabPageGlobalSettings.Controls.Add(this.tbPitch);
            this.tabPageGlobalSettings.Controls.Add(this.tbYaw);
            this.tabPageGlobalSettings.Controls.Add(this.label7);
            this.tabPageGlobalSettings.Controls.Add(this.tbDist);
            this.tabPageGlobalSettings.Controls.Add(this.label18);
            this.tabPageGlobalSettings.Controls.Add(this.tbWidth);
            this.tabPageGlobalSettings.Controls.Add(this.cbRenderExternal);
            this.tabPageGlobalSettings.Controls.Add(this.cbEnabled);
            this.tabPageGlobalSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageGlobalSettings.Name = "tabPageGlobalSettings";
            this.tabPageGlobalSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageGlobalSettings.Size = new System.Drawing.Size(926, 536);
            this.tabPageGlobalSettings.TabIndex = 0;
            this.tabPageGlobalSettings.Text = "Global Image Settings";
            this.tabPageGlobalSettings.UseVisualStyleBackColor = true;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label24.Location = new System.Drawing.Point(21, 382);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(134, 20);
            this.label24.TabIndex = 76;
            this.label24.Text = "Lens destortion";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(17, 475);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(79, 13);
            this.label25.TabIndex = 73;
            this.label25.Text = "k2 (2th degree)";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(17, 438);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(79, 13);
            this.label33.TabIndex = 72;
            this.label33.Text = "k1 (1th degree)";
            // 
            // tbK2
            // 
            this.tbK2.AutoSize = false;
            this.tbK2.Location = new System.Drawing.Point(93, 470);
            this.tbK2.Maximum = 300;
            this.tbK2.Minimum = -300;
            this.tbK2.Name = "tbK2";
            this.tbK2.Size = new System.Drawing.Size(827, 22);
            this.tbK2.TabIndex = 75;
            this.tbK2.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbK2.Scroll += new System.EventHandler(this.tbK2_Scroll);
            // 
            // tbK1
            // 
            this.tbK1.AutoSize = false;
            this.tbK1.Location = new System.Drawing.Point(93, 433);
            this.tbK1.Maximum = 300;
            this.tbK1.Minimum = -300;
            this.tbK1.Name = "tbK1";
            this.tbK1.Size = new System.Drawing.Size(827, 22);
            this.tbK1.TabIndex = 74;
            this.tbK1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbK1.Scroll += new System.EventHandler(this.tbK1_Scroll);
            // 
            // label32
            // 
            this.label32.AutoSize = true;
            this.label32.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label32.Location = new System.Drawing.Point(18, 12);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(128, 20);
            this.label32.TabIndex = 71;
            this.label32.Text = "Render control";
            // 
            // label31
            // 
            this.label31.AutoSize = true;
            this.label31.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label31.Location = new System.Drawing.Point(18, 99);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(131, 20);
            this.label31.TabIndex = 70;
            this.label31.Text = "Camera control";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(452, 346);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(0, 13);
            this.label19.TabIndex = 69;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(417, 346);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(0, 13);
            this.label20.TabIndex = 68;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(359, 346);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(0, 13);
            this.label21.TabIndex = 67;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(327, 346);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(0, 13);
            this.label22.TabIndex = 66;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(292, 346);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(0, 13);
            this.label23.TabIndex = 65;
            // 
            // chkVerticalFlip
            // 
            this.chkVerticalFlip.AutoSize = true;
            this.chkVerticalFlip.Location = new System.Drawing.Point(475, 134);
            this.chkVerticalFlip.Name = "chkVerticalFlip";
            this.chkVerticalFlip.Size = new System.Drawing.Size(77, 17);
            this.chkVerticalFlip.TabIndex = 64;
            this.chkVerticalFlip.Text = "Vertical flip";
            this.chkVerticalFlip.UseVisualStyleBackColor = true;
            this.chkVerticalFlip.CheckedChanged += new System.EventHandler(this.chkVerticalFlip_CheckedChanged);
            // 
            // chkHorizontalFlip
            // 
            this.chkHorizontalFlip.AutoSize = true;
            this.chkHorizontalFlip.Location = new System.Drawing.Point(348, 134);
            this.chkHorizontalFlip.Name = "chkHorizontalFlip";
            this.chkHorizontalFlip.Size = new System.Drawing.Size(89, 17);
            this.chkHorizontalFlip.TabIndex = 63;
            this.chkHorizontalFlip.Text = "Horizontal flip";
            this.chkHorizontalFlip.UseVisualStyleBackColor = true;
            this.chkHorizontalFlip.CheckedChanged += new System.EventHandler(this.chkHorizontalFlip_CheckedChanged);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(18, 228);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(59, 13);
            this.label26.TabIndex = 59;
            this.label26.Text = "Camera roll";
            // 
            // tbRoll
            // 
            this.tbRoll.AutoSize = false;
            this.tbRoll.BackColor = System.Drawing.Color.White;
            this.tbRoll.LargeChange = 4;
            this.tbRoll.Location = new System.Drawing.Point(93, 223);
            this.tbRoll.Maximum = 3600;
            this.tbRoll.Minimum = -3600;
            this.tbRoll.Name = "tbRoll";
            this.tbRoll.Size = new System.Drawing.Size(827, 22);
            this.tbRoll.TabIndex = 60;
            this.tbRoll.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(18, 294);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(60, 13);
            this.label27.TabIndex = 56;
            this.label27.Text = "Vertical fov";
            // 
            // label28
            // 
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(18, 261);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(72, 13);
            this.label28.TabIndex = 55;
            this.label28.Text = "Horizontal fov";
            // 
            // label29
            // 
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(18, 195);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(69, 13);
            this.label29.TabIndex = 52;
            this.label29.Text = "Camera pitch";
            // 
            // label30
            // 
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(18, 162);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(65, 13);
            this.label30.TabIndex = 51;
            this.label30.Text = "Camera yaw";
            // 
            // tbyfov
            // 
            this.tbyfov.AutoSize = false;
            this.tbyfov.BackColor = System.Drawing.Color.White;
            this.tbyfov.Location = new System.Drawing.Point(93, 289);
            this.tbyfov.Maximum = 170;
            this.tbyfov.Minimum = 10;
            this.tbyfov.Name = "tbyfov";
            this.tbyfov.Size = new System.Drawing.Size(827, 22);
            this.tbyfov.TabIndex = 58;
            this.tbyfov.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbyfov.Value = 90;
            this.tbyfov.Scroll += new System.EventHandler(this.tbyfov_Scroll);
            // 
            // tbhfov
            // 
            this.tbhfov.AutoSize = false;
            this.tbhfov.BackColor = System.Drawing.Color.White;
            this.tbhfov.Location = new System.Drawing.Point(93, 256);
            this.tbhfov.Maximum = 170;
            this.tbhfov.Minimum = 10;
            this.tbhfov.Name = "tbhfov";
            this.tbhfov.Size = new System.Drawing.Size(827, 22);
            this.tbhfov.TabIndex = 57;
            this.tbhfov.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbhfov.Value = 90;
            this.tbhfov.Scroll += new System.EventHandler(this.tbhfov_Scroll);
            // 
            // tbPitch
            // 
            this.tbPitch.AutoSize = false;
            this.tbPitch.BackColor = System.Drawing.Color.White;
            this.tbPitch.LargeChange = 4;
            this.tbPitch.Location = new System.Drawing.Point(93, 190);
            this.tbPitch.Maximum = 3600;
            this.tbPitch.Minimum = -3600;
            this.tbPitch.Name = "tbPitch";
            this.tbPitch.Size = new System.Drawing.Size(827, 22);
            this.tbPitch.TabIndex = 54;
            this.tbPitch.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // tbYaw
            // 
            this.tbYaw.AutoSize = false;
            this.tbYaw.BackColor = System.Drawing.Color.White;
            this.tbYaw.LargeChange = 4;
            this.tbYaw.Location = new System.Drawing.Point(93, 157);
            this.tbYaw.Maximum = 3600;
            this.tbYaw.Minimum = -3600;
            this.tbYaw.Name = "tbYaw";
            this.tbYaw.Size = new System.Drawing.Size(827, 22);
            this.tbYaw.TabIndex = 53;
            this.tbYaw.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 79);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(72, 13);
            this.label7.TabIndex = 50;
            this.label7.Text = "Sphere radius";
            // 
            // tbDist
            // 
            this.tbDist.AutoSize = false;
            this.tbDist.BackColor = System.Drawing.Color.White;
            this.tbDist.LargeChange = 1;
            this.tbDist.Location = new System.Drawing.Point(93, 74);
            this.tbDist.Maximum = 40;
            this.tbDist.Minimum = 5;
            this.tbDist.Name = "tbDist";
            this.tbDist.Size = new System.Drawing.Size(827, 22);
            this.tbDist.TabIndex = 49;
            this.tbDist.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbDist.Value = 10;
            this.tbDist.Scroll += new System.EventHandler(this.tbDist_Scroll);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(18, 50);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(76, 13);
            this.label18.TabIndex = 47;
            this.label18.Text = "Blending width";
            // 
            // tbWidth
            // 
            this.tbWidth.AutoSize = false;
            this.tbWidth.BackColor = System.Drawing.Color.White;
            this.tbWidth.Location = new System.Drawing.Point(93, 45);
            this.tbWidth.Maximum = 50;
            this.tbWidth.Name = "tbWidth";
            this.tbWidth.Size = new System.Drawing.Size(827, 22);
            this.tbWidth.TabIndex = 48;
            this.tbWidth.TickStyle = System.Windows.Forms.TickStyle.None;
            this.tbWidth.Scroll += new System.EventHandler(this.tbWidth_Scroll);
            // 
            // cbRenderExternal
            // 
            this.cbRenderExternal.AutoSize = true;
            this.cbRenderExternal.Location = new System.Drawing.Point(159, 134);
            this.cbRenderExternal.Name = "cbRenderExternal";
            this.cbRenderExternal.Size = new System.Drawing.Size(151, 17);
            this.cbRenderExternal.TabIndex = 37;
            this.cbRenderExternal.Text = "Render in external window";
            this.cbRenderExternal.UseVisualStyleBackColor = true;
            this.cbRenderExternal.CheckedChanged += new System.EventHandler(this.cbRenderExternal_CheckedChanged);
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(18, 134);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(103, 17);
            this.cbEnabled.TabIndex = 36;
            this.cbEnabled.Text = "Visible (enabled)";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.cbEnabled_CheckedChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageGlobalSettings);
            this.tabControl1.Controls.Add(this.tabCameraOrder);
            this.tabControl1.Controls.Add(this.tabSensorControl);
            this.tabControl1.Controls.Add(this.tabCameraSettings);
            this.tabControl1.Controls.Add(this.tabPageCameraLensInfo);
            this.tabControl1.Controls.Add(this.tabJPEG);
            this.tabControl1.Location = new System.Drawing.Point(12, 83);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(934, 562);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // CameraConfigurationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(958, 657);
            this.Controls.Add(this.bCreateNewVC);
            this.Controls.Add(this.chbShowCrossLayer);
            this.Controls.Add(this.cbCameraIndicator);
            this.Controls.Add(this.cbApplyToAll);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.cbShowAxis);
            this.Controls.Add(this.btReset);
            this.Controls.Add(this.tbGlobalYaw);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.cbCameraSelect);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraConfigurationForm";
            this.Text = "Camera Configuration";
            this.Load += new System.EventHandler(this.CameraConfigurationForm_Load);
            this.cmsSensorEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tbGlobalYaw)).EndInit();
            this.tabJPEG.ResumeLayout(false);
            this.gbAdjustJPEGSettings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbJPEGResult)).EndInit();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabSensorControl.ResumeLayout(false);
            this.tabSensorControl.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.tabCameraSettings.ResumeLayout(false);
            this.tabCameraSettings.PerformLayout();
            this.gbSelectedCam.ResumeLayout(false);
            this.gbSelectedCam.PerformLayout();
            this.tabCameraOrder.ResumeLayout(false);
            this.tabPageCameraLensInfo.ResumeLayout(false);
            this.tabPageCameraLensInfo.PerformLayout();
            this.pnlCameraLensConfig.ResumeLayout(false);
            this.pnlCameraLensConfig.PerformLayout();
            this.tabPageGlobalSettings.ResumeLayout(false);
            this.tabPageGlobalSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbK2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbK1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbRoll)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbyfov)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbhfov)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbPitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbYaw)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbDist)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbWidth)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TrackBar tbGlobalYaw;
        private System.Windows.Forms.ComboBox cbCameraSelect;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbApplyToAll;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.CheckBox cbShowAxis;
        private System.Windows.Forms.CheckBox cbCameraIndicator;
        private System.Windows.Forms.ContextMenuStrip cmsSensorEdit;
        private System.Windows.Forms.ToolStripMenuItem cmsSensorEdit_New;
        private System.Windows.Forms.ToolStripMenuItem cmsSensorEdit_Delete;
        private System.Windows.Forms.CheckBox chbShowCrossLayer;
        private System.Windows.Forms.Button bCreateNewVC;
        private System.Windows.Forms.TabPage tabJPEG;
        private System.Windows.Forms.GroupBox gbAdjustJPEGSettings;
        private System.Windows.Forms.Button bAcceptJPEGSettings;
        private System.Windows.Forms.PictureBox pbJPEGResult;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton rbScaleFactor4;
        private System.Windows.Forms.RadioButton rbScaleFactor2;
        private System.Windows.Forms.RadioButton rbScaleFactor1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton rbSmoothDisabled;
        private System.Windows.Forms.RadioButton rbSmoothEnabled;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.RadioButton rbOnePassDisabled;
        private System.Windows.Forms.RadioButton rbOnePassEnabled;
        private System.Windows.Forms.TabPage tabSensorControl;
        private System.Windows.Forms.Button bAcceptSensorChanges;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TreeView tvSensor;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TreeView tvCameraServer;
        private System.Windows.Forms.TabPage tabCameraSettings;
        private System.Windows.Forms.CheckBox cbManualSelectCams;
        private System.Windows.Forms.GroupBox gbSelectedCam;
        private System.Windows.Forms.Label lCamName;
        private System.Windows.Forms.Button bAcceptChanges;
        private System.Windows.Forms.TextBox tbCamName;
        private System.Windows.Forms.CheckBox cbCameraSelected;
        private System.Windows.Forms.GroupBox gbAvailableCams;
        private System.Windows.Forms.TabPage tabCameraOrder;
        private CameraOrderControl cameraOrderControl;
        private System.Windows.Forms.TabPage tabPageCameraLensInfo;
        private System.Windows.Forms.Panel pnlCameraLensConfig;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btSaveCameraConfiguration;
        private System.Windows.Forms.Button btConfigureNewCamera;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox cbCameraConfigurations;
        private System.Windows.Forms.Button btConfigureNewLens;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cbLensConfigurations;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox tbCameraLensConfigName;
        private System.Windows.Forms.Button btConfigure;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbCameraLensConfiguration;
        private System.Windows.Forms.TabPage tabPageGlobalSettings;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.TrackBar tbK2;
        private System.Windows.Forms.TrackBar tbK1;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.CheckBox chkVerticalFlip;
        private System.Windows.Forms.CheckBox chkHorizontalFlip;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TrackBar tbRoll;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.TrackBar tbyfov;
        private System.Windows.Forms.TrackBar tbhfov;
        private System.Windows.Forms.TrackBar tbPitch;
        private System.Windows.Forms.TrackBar tbYaw;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TrackBar tbDist;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TrackBar tbWidth;
        private System.Windows.Forms.CheckBox cbRenderExternal;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.TabControl tabControl1;
    }
}
