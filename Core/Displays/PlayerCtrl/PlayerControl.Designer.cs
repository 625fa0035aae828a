namespace Core.Displays.PlayerCtrl
{
    partial class PlayerControl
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripGPSStatusValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDateTimeValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripFrameNr = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripDistanceValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.tbVideoIndex = new TransparentTrackBar();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbReversePlay = new System.Windows.Forms.ToolStripButton();
            this.tsbPause = new System.Windows.Forms.ToolStripButton();
            this.tsbPlay = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbRewind = new System.Windows.Forms.ToolStripButton();
            this.tsbStepBack = new System.Windows.Forms.ToolStripButton();
            this.tsbStepForward = new System.Windows.Forms.ToolStripButton();
            this.tsbFastForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGotoFrame = new System.Windows.Forms.ToolStripButton();
            this.tsbAddVirtualCam = new System.Windows.Forms.ToolStripButton();
            this.tsbTakeSnapShot = new System.Windows.Forms.ToolStripSplitButton();
            this.tsbSaveEquirectangle = new System.Windows.Forms.ToolStripButton();
            this.tsbMuteAudio = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tscbViewMode = new System.Windows.Forms.ToolStripComboBox();
            this.comboBoxSelectView = new System.Windows.Forms.ToolStripComboBox();
            this.tscbPlayerSpeed = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.brightnessDropdownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.displayContainer = new System.Windows.Forms.Panel();
            this.toolStripFloater1 = new Core.Utils.UserControls.ToolStripFloater(this.components);
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbVideoIndex)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripGPSStatusValue,
            this.toolStripDateTimeValue,
            this.toolStripFrameNr,
            this.toolStripDistanceValue,
            this.toolStripSplitButton1});
            this.statusStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStrip1.Location = new System.Drawing.Point(0, 47);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1289, 24);
            this.statusStrip1.Stretch = false;
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripGPSStatusValue
            // 
            this.toolStripGPSStatusValue.AutoSize = false;
            this.toolStripGPSStatusValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripGPSStatusValue.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripGPSStatusValue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripGPSStatusValue.Name = "toolStripGPSStatusValue";
            this.toolStripGPSStatusValue.Size = new System.Drawing.Size(550, 19);
            this.toolStripGPSStatusValue.Text = "0";
            this.toolStripGPSStatusValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripGPSStatusValue.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            // 
            // toolStripDateTimeValue
            // 
            this.toolStripDateTimeValue.AutoSize = false;
            this.toolStripDateTimeValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripDateTimeValue.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripDateTimeValue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDateTimeValue.Name = "toolStripDateTimeValue";
            this.toolStripDateTimeValue.Size = new System.Drawing.Size(250, 19);
            this.toolStripDateTimeValue.Text = "0";
            this.toolStripDateTimeValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripFrameNr
            // 
            this.toolStripFrameNr.AutoSize = false;
            this.toolStripFrameNr.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripFrameNr.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripFrameNr.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripFrameNr.Margin = new System.Windows.Forms.Padding(0, 3, 2, 2);
            this.toolStripFrameNr.Name = "toolStripFrameNr";
            this.toolStripFrameNr.Size = new System.Drawing.Size(130, 19);
            this.toolStripFrameNr.Text = "1";
            this.toolStripFrameNr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripDistanceValue
            // 
            this.toolStripDistanceValue.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.toolStripDistanceValue.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedOuter;
            this.toolStripDistanceValue.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDistanceValue.Name = "toolStripDistanceValue";
            this.toolStripDistanceValue.Size = new System.Drawing.Size(17, 19);
            this.toolStripDistanceValue.Text = "0";
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new System.Drawing.Size(16, 22);
            this.toolStripSplitButton1.Text = "toolStripSplitButton1";
            this.toolStripSplitButton1.Visible = false;
            // 
            // tbVideoIndex
            // 
            this.tbVideoIndex.BackColor = System.Drawing.SystemColors.Control;
            this.tbVideoIndex.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tbVideoIndex.Location = new System.Drawing.Point(0, 2);
            this.tbVideoIndex.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.tbVideoIndex.Name = "tbVideoIndex";
            this.tbVideoIndex.Size = new System.Drawing.Size(1289, 45);
            this.tbVideoIndex.TabIndex = 5;
            this.tbVideoIndex.Scroll += new System.EventHandler(this.tbVideoIndex_Scroll);
            this.tbVideoIndex.ValueChanged += new System.EventHandler(this.tbVideoIndex_ValueChanged);
            this.tbVideoIndex.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tbVideoIndex_MouseDown);
            this.tbVideoIndex.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tbVideoIndex_MouseUp);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbReversePlay,
            this.tsbPause,
            this.tsbPlay,
            this.toolStripSeparator1,
            this.tsbRewind,
            this.tsbStepBack,
            this.tsbStepForward,
            this.tsbFastForward,
            this.toolStripSeparator2,
            this.tsbZoomIn,
            this.tsbZoomOut,
            this.toolStripSeparator4,
            this.tsbGotoFrame,
            this.tsbAddVirtualCam,
            this.tsbTakeSnapShot,
            this.tsbSaveEquirectangle,
            this.tsbMuteAudio,
            this.toolStripSeparator3,
            this.tscbViewMode,
            this.comboBoxSelectView,
            this.tscbPlayerSpeed,
            this.toolStripSeparator5,
            this.brightnessDropdownButton});
            this.toolStrip1.Location = new System.Drawing.Point(3, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1123, 49);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "Controls";
            // 
            // tsbReversePlay
            // 
            this.tsbReversePlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbReversePlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_left;
            this.tsbReversePlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbReversePlay.Name = "tsbReversePlay";
            this.tsbReversePlay.Padding = new System.Windows.Forms.Padding(5);
            this.tsbReversePlay.Size = new System.Drawing.Size(46, 46);
            this.tsbReversePlay.Text = "Reverse play";
            this.tsbReversePlay.Click += new System.EventHandler(this.tsbReversePlay_Click);
            // 
            // tsbPause
            // 
            this.tsbPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPause.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_pause;
            this.tsbPause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPause.Name = "tsbPause";
            this.tsbPause.Padding = new System.Windows.Forms.Padding(5);
            this.tsbPause.Size = new System.Drawing.Size(46, 46);
            this.tsbPause.Text = "Pause";
            this.tsbPause.Click += new System.EventHandler(this.tsbPause_Click);
            // 
            // tsbPlay
            // 
            this.tsbPlay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_right;
            this.tsbPlay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPlay.Name = "tsbPlay";
            this.tsbPlay.Padding = new System.Windows.Forms.Padding(5);
            this.tsbPlay.Size = new System.Drawing.Size(46, 46);
            this.tsbPlay.Text = "Play";
            this.tsbPlay.Click += new System.EventHandler(this.tsbPlay_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(5);
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 49);
            // 
            // tsbRewind
            // 
            this.tsbRewind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbRewind.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.media_rewind;
            this.tsbRewind.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbRewind.Name = "tsbRewind";
            this.tsbRewind.Padding = new System.Windows.Forms.Padding(5);
            this.tsbRewind.Size = new System.Drawing.Size(46, 46);
            this.tsbRewind.Text = "10 frames back";
            this.tsbRewind.Click += new System.EventHandler(this.tsbRewind_Click);
            // 
            // tsbStepBack
            // 
            this.tsbStepBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStepBack.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_start;
            this.tsbStepBack.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStepBack.Name = "tsbStepBack";
            this.tsbStepBack.Padding = new System.Windows.Forms.Padding(5);
            this.tsbStepBack.Size = new System.Drawing.Size(46, 46);
            this.tsbStepBack.Text = "Step back";
            this.tsbStepBack.Click += new System.EventHandler(this.tsbStepBack_Click);
            // 
            // tsbStepForward
            // 
            this.tsbStepForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbStepForward.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_end;
            this.tsbStepForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbStepForward.Name = "tsbStepForward";
            this.tsbStepForward.Padding = new System.Windows.Forms.Padding(5);
            this.tsbStepForward.Size = new System.Drawing.Size(46, 46);
            this.tsbStepForward.Click += new System.EventHandler(this.tsbStepForward_Click);
            // 
            // tsbFastForward
            // 
            this.tsbFastForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFastForward.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.media_fast_forward;
            this.tsbFastForward.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbFastForward.Name = "tsbFastForward";
            this.tsbFastForward.Padding = new System.Windows.Forms.Padding(5);
            this.tsbFastForward.Size = new System.Drawing.Size(46, 46);
            this.tsbFastForward.Text = "10 frames forward";
            this.tsbFastForward.Click += new System.EventHandler(this.tsbFastForward_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 49);
            // 
            // tsbZoomIn
            // 
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomIn.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.zoom_in;
            this.tsbZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbZoomIn.Name = "tsbZoomIn";
            this.tsbZoomIn.Padding = new System.Windows.Forms.Padding(5);
            this.tsbZoomIn.Size = new System.Drawing.Size(46, 46);
            this.tsbZoomIn.Text = "Zoom in";
            this.tsbZoomIn.Click += new System.EventHandler(this.tsbZoomIn_Click);
            // 
            // tsbZoomOut
            // 
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomOut.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.zoom_out;
            this.tsbZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbZoomOut.Name = "tsbZoomOut";
            this.tsbZoomOut.Padding = new System.Windows.Forms.Padding(5);
            this.tsbZoomOut.Size = new System.Drawing.Size(46, 46);
            this.tsbZoomOut.Text = "Zoom out";
            this.tsbZoomOut.Click += new System.EventHandler(this.tsbZoomOut_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Padding = new System.Windows.Forms.Padding(5);
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 49);
            // 
            // tsbGotoFrame
            // 
            this.tsbGotoFrame.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGotoFrame.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.goto_frame;
            this.tsbGotoFrame.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbGotoFrame.Name = "tsbGotoFrame";
            this.tsbGotoFrame.Size = new System.Drawing.Size(36, 46);
            this.tsbGotoFrame.Text = "Goto frame";
            this.tsbGotoFrame.Click += new System.EventHandler(this.tsbGotoFrame_Click);
            // 
            // tsbAddVirtualCam
            // 
            this.tsbAddVirtualCam.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAddVirtualCam.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.web_camera_add;
            this.tsbAddVirtualCam.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbAddVirtualCam.Name = "tsbAddVirtualCam";
            this.tsbAddVirtualCam.Padding = new System.Windows.Forms.Padding(5);
            this.tsbAddVirtualCam.Size = new System.Drawing.Size(46, 46);
            this.tsbAddVirtualCam.Text = "Add virtual camera";
            this.tsbAddVirtualCam.Click += new System.EventHandler(this.tsbAddVirtualCam_Click);
            // 
            // tsbTakeSnapShot
            // 
            this.tsbTakeSnapShot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTakeSnapShot.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.snapshot;
            this.tsbTakeSnapShot.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbTakeSnapShot.Name = "tsbTakeSnapShot";
            this.tsbTakeSnapShot.Padding = new System.Windows.Forms.Padding(5);
            this.tsbTakeSnapShot.Size = new System.Drawing.Size(58, 46);
            this.tsbTakeSnapShot.Text = "Take snapshot";
            this.tsbTakeSnapShot.ButtonClick += new System.EventHandler(this.tsbTakeSnapShot_Click);
            // 
            // tsbSaveEquirectangle
            // 
            this.tsbSaveEquirectangle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSaveEquirectangle.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.photo_landscape2;
            this.tsbSaveEquirectangle.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbSaveEquirectangle.Name = "tsbSaveEquirectangle";
            this.tsbSaveEquirectangle.Size = new System.Drawing.Size(36, 46);
            this.tsbSaveEquirectangle.Text = "Take panorama";
            this.tsbSaveEquirectangle.Click += new System.EventHandler(this.tsbSaveEquirectangle_Click);
            // 
            // tsbMuteAudio
            // 
            this.tsbMuteAudio.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMuteAudio.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.loudspeaker;
            this.tsbMuteAudio.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbMuteAudio.Name = "tsbMuteAudio";
            this.tsbMuteAudio.Size = new System.Drawing.Size(36, 46);
            this.tsbMuteAudio.Text = "Mute Audio";
            this.tsbMuteAudio.Click += new System.EventHandler(this.tsbMuteAudio_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 49);
            // 
            // tscbViewMode
            // 
            this.tscbViewMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscbViewMode.Name = "tscbViewMode";
            this.tscbViewMode.Size = new System.Drawing.Size(148, 49);
            this.tscbViewMode.SelectedIndexChanged += new System.EventHandler(this.tscbViewMode_SelectedIndexChanged);
            // 
            // comboBoxSelectView
            // 
            this.comboBoxSelectView.Name = "comboBoxSelectView";
            this.comboBoxSelectView.Size = new System.Drawing.Size(150, 49);
            this.comboBoxSelectView.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectView_SelectedIndexChanged);
            // 
            // tscbPlayerSpeed
            // 
            this.tscbPlayerSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tscbPlayerSpeed.Items.AddRange(new object[] {
            "X 0.25",
            "X 0.5",
            "Normal",
            "X 2",
            "X 4",
            "X 8",
            "X 16",
            "X 32"});
            this.tscbPlayerSpeed.Name = "tscbPlayerSpeed";
            this.tscbPlayerSpeed.Size = new System.Drawing.Size(75, 49);
            this.tscbPlayerSpeed.SelectedIndexChanged += new System.EventHandler(this.tscbPlayerSpeed_SelectedIndexChanged);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 49);
            // 
            // brightnessDropdownButton
            // 
            this.brightnessDropdownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.brightnessDropdownButton.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.brightness1;
            this.brightnessDropdownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.brightnessDropdownButton.Name = "brightnessDropdownButton";
            this.brightnessDropdownButton.Size = new System.Drawing.Size(45, 46);
            this.brightnessDropdownButton.Text = "Brightness";
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.tableLayoutPanel1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(1289, 251);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(1289, 300);
            this.toolStripContainer1.TabIndex = 9;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.displayContainer, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1289, 251);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbVideoIndex);
            this.panel1.Controls.Add(this.statusStrip1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 180);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1289, 71);
            this.panel1.TabIndex = 6;
            // 
            // displayContainer
            // 
            this.displayContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.displayContainer.Location = new System.Drawing.Point(0, 0);
            this.displayContainer.Margin = new System.Windows.Forms.Padding(0);
            this.displayContainer.MinimumSize = new System.Drawing.Size(600, 174);
            this.displayContainer.Name = "displayContainer";
            this.displayContainer.Size = new System.Drawing.Size(1289, 180);
            this.displayContainer.TabIndex = 7;
            // 
            // PlayerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackgroundImage = global::Core.Displays.PlayerCtrl.Properties.Resources.Background_software;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "PlayerControl";
            this.Size = new System.Drawing.Size(1289, 300);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerControl_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.PlayerControl_KeyUp);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PlayerControl_PreviewKeyDown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tbVideoIndex)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        protected System.Windows.Forms.ToolStripStatusLabel toolStripGPSStatusValue;
        protected System.Windows.Forms.ToolStripStatusLabel toolStripDateTimeValue;
        protected TransparentTrackBar tbVideoIndex;
        protected System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripFrameNr;
        protected Core.Views.OpenGL.GenericView genericView;
        private System.Windows.Forms.ToolStripStatusLabel toolStripDistanceValue;
        private System.Windows.Forms.ToolStrip toolStrip1;
        protected System.Windows.Forms.ToolStripButton tsbReversePlay;
        protected System.Windows.Forms.ToolStripButton tsbPause;
        protected System.Windows.Forms.ToolStripButton tsbPlay;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        protected System.Windows.Forms.ToolStripButton tsbRewind;
        protected System.Windows.Forms.ToolStripButton tsbStepBack;
        protected System.Windows.Forms.ToolStripButton tsbStepForward;
        protected System.Windows.Forms.ToolStripButton tsbFastForward;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel displayContainer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        protected System.Windows.Forms.ToolStripButton tsbZoomIn;
        protected System.Windows.Forms.ToolStripButton tsbZoomOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton tsbGotoFrame;
        protected System.Windows.Forms.ToolStripButton tsbAddVirtualCam;
        protected System.Windows.Forms.ToolStripSplitButton tsbTakeSnapShot;
        private System.Windows.Forms.ToolStripButton tsbSaveEquirectangle;
        private System.Windows.Forms.ToolStripButton tsbMuteAudio;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        protected System.Windows.Forms.ToolStripComboBox tscbViewMode;
        private System.Windows.Forms.ToolStripComboBox comboBoxSelectView;
        protected System.Windows.Forms.ToolStripComboBox tscbPlayerSpeed;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripDropDownButton brightnessDropdownButton;
        private Core.Utils.UserControls.ToolStripFloater toolStripFloater1;
    }
}
