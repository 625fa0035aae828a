namespace BaseApplication
{
    partial class BaseApplicationForm
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            WeifenLuo.WinFormsUI.Docking.DockPanelSkin dockPanelSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPanelSkin();
            WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin autoHideStripSkin1 = new WeifenLuo.WinFormsUI.Docking.AutoHideStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient1 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin dockPaneStripSkin1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripSkin();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient dockPaneStripGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient2 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient2 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient3 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new WeifenLuo.WinFormsUI.Docking.DockPaneStripToolWindowGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient4 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient5 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.DockPanelGradient dockPanelGradient3 = new WeifenLuo.WinFormsUI.Docking.DockPanelGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient6 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            WeifenLuo.WinFormsUI.Docking.TabGradient tabGradient7 = new WeifenLuo.WinFormsUI.Docking.TabGradient();
            System.ComponentModel.ComponentResourceManager resources = new Core.Utils.UserControls.PlaceholderResourceManager(typeof(BaseApplicationForm));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.bestandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recentFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.telvirenMarkFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.saveViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.openSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSessionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveSessionAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.summaryBuilderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.goToFrameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openStreamToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.newCameraConfiguraitonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.videoExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.downloadTilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.afsluitenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gISToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.annotatiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layerManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inmeterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iRColorImagingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renderHeightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nclickMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.surfaceMeasurementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.orthoProjectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.recordingMergingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.frameFeedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lineOfSightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autoStartOptiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unitsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.metricToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imperialToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TimeBasedPlaybackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.skipOnErrorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disableTumbnailviewUpdateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renderExternalCameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renderCompassToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewControlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.demoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.betaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.calibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.chessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.featureExtractoinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.surfToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateFramesDatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.layerAsStorageClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.userHelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectRecordingSavePathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.statusStrip1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 683);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1170, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Visible = false;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 16);
            this.toolStripProgressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.toolStripProgressBar1.Visible = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bestandToolStripMenuItem,
            this.gISToolStripMenuItem,
            this.optiesToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1170, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // bestandToolStripMenuItem
            // 
            this.bestandToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openFileToolStripMenuItem,
            this.recentFilesToolStripMenuItem,
            this.importToolStripMenuItem,
            this.toolStripMenuItem3,
            this.saveViewToolStripMenuItem,
            this.loadViewToolStripMenuItem,
            this.toolStripMenuItem2,
            this.openSessionToolStripMenuItem,
            this.saveSessionToolStripMenuItem,
            this.saveSessionAsToolStripMenuItem,
            this.toolStripSeparator5,
            this.toolStripMenuItem1,
            this.summaryBuilderToolStripMenuItem,
            this.toolStripSeparator3,
            this.goToFrameToolStripMenuItem,
            this.openStreamToolStripMenuItem,
            this.toolStripSeparator1,
            this.newCameraConfiguraitonToolStripMenuItem,
            this.toolStripSeparator2,
            this.videoExportToolStripMenuItem,
            this.downloadTilesToolStripMenuItem,
            this.toolStripSeparator4,
            this.afsluitenToolStripMenuItem});
            this.bestandToolStripMenuItem.Name = "bestandToolStripMenuItem";
            this.bestandToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.bestandToolStripMenuItem.Text = "File";
            // 
            // openFileToolStripMenuItem
            // 
            this.openFileToolStripMenuItem.Image = global::BaseApplication.Properties.Resources.page_white_text;
            this.openFileToolStripMenuItem.Name = "openFileToolStripMenuItem";
            this.openFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.openFileToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.openFileToolStripMenuItem.Text = "Open file...";
            this.openFileToolStripMenuItem.Click += new System.EventHandler(this.openFileToolStripMenuItem_Click);
            // 
            // recentFilesToolStripMenuItem
            // 
            this.recentFilesToolStripMenuItem.Name = "recentFilesToolStripMenuItem";
            this.recentFilesToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.recentFilesToolStripMenuItem.Text = "Recent Files";
            this.recentFilesToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.recentFilesToolStripMenuItem_DropDownItemClicked);
            this.recentFilesToolStripMenuItem.Click += new System.EventHandler(this.recentFilesToolStripMenuItem_Click);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.telvirenMarkFileToolStripMenuItem});
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            this.importToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.importToolStripMenuItem.Text = "Import";
            // 
            // telvirenMarkFileToolStripMenuItem
            // 
            this.telvirenMarkFileToolStripMenuItem.Name = "telvirenMarkFileToolStripMenuItem";
            this.telvirenMarkFileToolStripMenuItem.Size = new System.Drawing.Size(157, 22);
            this.telvirenMarkFileToolStripMenuItem.Text = "Telviren Mark File";
            this.telvirenMarkFileToolStripMenuItem.Click += new System.EventHandler(this.telvirenMarkFileToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(216, 6);
            // 
            // saveViewToolStripMenuItem
            // 
            this.saveViewToolStripMenuItem.Name = "saveViewToolStripMenuItem";
            this.saveViewToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.saveViewToolStripMenuItem.Text = "Save View (*.hsf)";
            this.saveViewToolStripMenuItem.Click += new System.EventHandler(this.saveViewToolStripMenuItem_Click);
            // 
            // loadViewToolStripMenuItem
            // 
            this.loadViewToolStripMenuItem.Name = "loadViewToolStripMenuItem";
            this.loadViewToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.loadViewToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.loadViewToolStripMenuItem.Text = "Load View (*.hsf)";
            this.loadViewToolStripMenuItem.Click += new System.EventHandler(this.loadViewToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(216, 6);
            // 
            // openSessionToolStripMenuItem
            // 
            this.openSessionToolStripMenuItem.Name = "openSessionToolStripMenuItem";
            this.openSessionToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.openSessionToolStripMenuItem.Text = "Open Session";
            this.openSessionToolStripMenuItem.Click += new System.EventHandler(this.openSessionToolStripMenuItem_Click);
            // 
            // saveSessionToolStripMenuItem
            // 
            this.saveSessionToolStripMenuItem.Name = "saveSessionToolStripMenuItem";
            this.saveSessionToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.saveSessionToolStripMenuItem.Text = "Save Session";
            this.saveSessionToolStripMenuItem.Click += new System.EventHandler(this.saveSessionToolStripMenuItem_Click);
            // 
            // saveSessionAsToolStripMenuItem
            // 
            this.saveSessionAsToolStripMenuItem.Name = "saveSessionAsToolStripMenuItem";
            this.saveSessionAsToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.saveSessionAsToolStripMenuItem.Text = "Save Session As";
            this.saveSessionAsToolStripMenuItem.Click += new System.EventHandler(this.saveSessionAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(216, 6);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(219, 22);
            this.toolStripMenuItem1.Text = "Telviren Project";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
            // 
            // summaryBuilderToolStripMenuItem
            // 
            this.summaryBuilderToolStripMenuItem.Name = "summaryBuilderToolStripMenuItem";
            this.summaryBuilderToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.summaryBuilderToolStripMenuItem.Text = "Summary Builder";
            this.summaryBuilderToolStripMenuItem.Click += new System.EventHandler(this.summaryBuilderToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(216, 6);
            // 
            // goToFrameToolStripMenuItem
            // 
            this.goToFrameToolStripMenuItem.Name = "goToFrameToolStripMenuItem";
            this.goToFrameToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
            this.goToFrameToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.goToFrameToolStripMenuItem.Text = "Go to frame";
            this.goToFrameToolStripMenuItem.Click += new System.EventHandler(this.goToFrameToolStripMenuItem_Click);
            // 
            // openStreamToolStripMenuItem
            // 
            this.openStreamToolStripMenuItem.Image = global::BaseApplication.Properties.Resources.open;
            this.openStreamToolStripMenuItem.Name = "openStreamToolStripMenuItem";
            this.openStreamToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.openStreamToolStripMenuItem.Text = "Open stream...";
            this.openStreamToolStripMenuItem.Click += new System.EventHandler(this.openStreamToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(216, 6);
            // 
            // newCameraConfiguraitonToolStripMenuItem
            // 
            this.newCameraConfiguraitonToolStripMenuItem.Name = "newCameraConfiguraitonToolStripMenuItem";
            this.newCameraConfiguraitonToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.newCameraConfiguraitonToolStripMenuItem.Text = "New Camera Configuration";
            this.newCameraConfiguraitonToolStripMenuItem.Click += new System.EventHandler(this.newCameraConfiguraitonToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(216, 6);
            // 
            // videoExportToolStripMenuItem
            // 
            this.videoExportToolStripMenuItem.CheckOnClick = true;
            this.videoExportToolStripMenuItem.Enabled = false;
            this.videoExportToolStripMenuItem.Name = "videoExportToolStripMenuItem";
            this.videoExportToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.videoExportToolStripMenuItem.Text = "Export Video";
            this.videoExportToolStripMenuItem.Visible = false;
            this.videoExportToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.videoExportToolStripMenuItem_Click);
            // 
            // downloadTilesToolStripMenuItem
            // 
            this.downloadTilesToolStripMenuItem.Enabled = false;
            this.downloadTilesToolStripMenuItem.Name = "downloadTilesToolStripMenuItem";
            this.downloadTilesToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.downloadTilesToolStripMenuItem.Tag = "DONTHIDE";
            this.downloadTilesToolStripMenuItem.Text = "Download map tiles";
            this.downloadTilesToolStripMenuItem.Click += new System.EventHandler(this.downloadTilesToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(216, 6);
            // 
            // afsluitenToolStripMenuItem
            // 
            this.afsluitenToolStripMenuItem.Image = global::BaseApplication.Properties.Resources.close;
            this.afsluitenToolStripMenuItem.Name = "afsluitenToolStripMenuItem";
            this.afsluitenToolStripMenuItem.Size = new System.Drawing.Size(219, 22);
            this.afsluitenToolStripMenuItem.Text = "E&xit";
            this.afsluitenToolStripMenuItem.Click += new System.EventHandler(this.afsluitenToolStripMenuItem_Click);
            // 
            // gISToolStripMenuItem
            // 
            this.gISToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.annotatiesToolStripMenuItem,
            this.layerManagerToolStripMenuItem,
            this.inmeterToolStripMenuItem,
            this.iRColorImagingToolStripMenuItem,
            this.renderHeightToolStripMenuItem,
            this.nclickMeasurementToolStripMenuItem,
            this.surfaceMeasurementToolStripMenuItem,
            this.orthoProjectionToolStripMenuItem,
            this.recordingMergingToolStripMenuItem,
            this.frameFeedToolStripMenuItem,
            this.lineOfSightToolStripMenuItem});
            this.gISToolStripMenuItem.Name = "gISToolStripMenuItem";
            this.gISToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.gISToolStripMenuItem.Text = "Modules";
            // 
            // annotatiesToolStripMenuItem
            // 
            this.annotatiesToolStripMenuItem.CheckOnClick = true;
            this.annotatiesToolStripMenuItem.Name = "annotatiesToolStripMenuItem";
            this.annotatiesToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.annotatiesToolStripMenuItem.Text = "Annotations";
            this.annotatiesToolStripMenuItem.Visible = false;
            this.annotatiesToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.annotatiesToolStripMenuItem_CheckStateChanged);
            // 
            // layerManagerToolStripMenuItem
            // 
            this.layerManagerToolStripMenuItem.CheckOnClick = true;
            this.layerManagerToolStripMenuItem.Name = "layerManagerToolStripMenuItem";
            this.layerManagerToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.layerManagerToolStripMenuItem.Text = "Layer Manager";
            this.layerManagerToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.layerManagerToolStripMenuItem_CheckStateChanged);
            // 
            // inmeterToolStripMenuItem
            // 
            this.inmeterToolStripMenuItem.CheckOnClick = true;
            this.inmeterToolStripMenuItem.Enabled = false;
            this.inmeterToolStripMenuItem.Name = "inmeterToolStripMenuItem";
            this.inmeterToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.inmeterToolStripMenuItem.Text = "Inmeter";
            this.inmeterToolStripMenuItem.Visible = false;
            this.inmeterToolStripMenuItem.Click += new System.EventHandler(this.inmeterToolStripMenuItem_Click);
            // 
            // iRColorImagingToolStripMenuItem
            // 
            this.iRColorImagingToolStripMenuItem.CheckOnClick = true;
            this.iRColorImagingToolStripMenuItem.Name = "iRColorImagingToolStripMenuItem";
            this.iRColorImagingToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.iRColorImagingToolStripMenuItem.Text = "IR Thermal Imaging";
            this.iRColorImagingToolStripMenuItem.Click += new System.EventHandler(this.iRColorImagingToolStripMenuItem_Click);
            // 
            // renderHeightToolStripMenuItem
            // 
            this.renderHeightToolStripMenuItem.CheckOnClick = true;
            this.renderHeightToolStripMenuItem.Name = "renderHeightToolStripMenuItem";
            this.renderHeightToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.renderHeightToolStripMenuItem.Text = "Height profiler";
            this.renderHeightToolStripMenuItem.Click += new System.EventHandler(this.renderHeightToolStripMenuItem_Click);
            // 
            // nclickMeasurementToolStripMenuItem
            // 
            this.nclickMeasurementToolStripMenuItem.CheckOnClick = true;
            this.nclickMeasurementToolStripMenuItem.Name = "nclickMeasurementToolStripMenuItem";
            this.nclickMeasurementToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.nclickMeasurementToolStripMenuItem.Text = "Multi Click Measurement";
            this.nclickMeasurementToolStripMenuItem.Click += new System.EventHandler(this.nclickMeasurementToolStripMenuItem_Click);
            // 
            // surfaceMeasurementToolStripMenuItem
            // 
            this.surfaceMeasurementToolStripMenuItem.CheckOnClick = true;
            this.surfaceMeasurementToolStripMenuItem.Name = "surfaceMeasurementToolStripMenuItem";
            this.surfaceMeasurementToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.surfaceMeasurementToolStripMenuItem.Text = "Surface Measurement";
            this.surfaceMeasurementToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.surfaceMeasurementToolStripMenuItem_CheckStateChanged);
            // 
            // orthoProjectionToolStripMenuItem
            // 
            this.orthoProjectionToolStripMenuItem.CheckOnClick = true;
            this.orthoProjectionToolStripMenuItem.Name = "orthoProjectionToolStripMenuItem";
            this.orthoProjectionToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.orthoProjectionToolStripMenuItem.Text = "Ortho Projection";
            this.orthoProjectionToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.orthoProjectionToolStripMenuItem_CheckStateChanged);
            // 
            // recordingMergingToolStripMenuItem
            // 
            this.recordingMergingToolStripMenuItem.CheckOnClick = true;
            this.recordingMergingToolStripMenuItem.Name = "recordingMergingToolStripMenuItem";
            this.recordingMergingToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.recordingMergingToolStripMenuItem.Text = "Recording Merging";
            this.recordingMergingToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.recordingMergingToolStripMenuItem_CheckStateChanged);
            // 
            // frameFeedToolStripMenuItem
            // 
            this.frameFeedToolStripMenuItem.CheckOnClick = true;
            this.frameFeedToolStripMenuItem.Name = "frameFeedToolStripMenuItem";
            this.frameFeedToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.frameFeedToolStripMenuItem.Text = "Frame Feed";
            this.frameFeedToolStripMenuItem.Click += new System.EventHandler(this.frameFeedToolStripMenuItem_Click);
            // 
            // lineOfSightToolStripMenuItem
            // 
            this.lineOfSightToolStripMenuItem.CheckOnClick = true;
            this.lineOfSightToolStripMenuItem.Name = "lineOfSightToolStripMenuItem";
            this.lineOfSightToolStripMenuItem.Size = new System.Drawing.Size(207, 22);
            this.lineOfSightToolStripMenuItem.Text = "Line Of Sight";
            this.lineOfSightToolStripMenuItem.Click += new System.EventHandler(this.lineOfSightToolStripMenuItem_Click);
            // 
            // optiesToolStripMenuItem
            // 
            this.optiesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoStartOptiesToolStripMenuItem,
            this.unitsToolStripMenuItem,
            this.TimeBasedPlaybackToolStripMenuItem,
            this.toolStripMenuItem4,
            this.skipOnErrorToolStripMenuItem,
            this.disableTumbnailviewUpdateToolStripMenuItem,
            this.renderExternalCameraToolStripMenuItem,
            this.renderCompassToolStripMenuItem,
            this.viewControlToolStripMenuItem,
            this.betaToolStripMenuItem});
            this.optiesToolStripMenuItem.Name = "optiesToolStripMenuItem";
            this.optiesToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optiesToolStripMenuItem.Text = "Options";
            // 
            // autoStartOptiesToolStripMenuItem
            // 
            this.autoStartOptiesToolStripMenuItem.Enabled = false;
            this.autoStartOptiesToolStripMenuItem.Image = global::BaseApplication.Properties.Resources.options;
            this.autoStartOptiesToolStripMenuItem.Name = "autoStartOptiesToolStripMenuItem";
            this.autoStartOptiesToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.autoStartOptiesToolStripMenuItem.Text = "Auto start options";
            this.autoStartOptiesToolStripMenuItem.Visible = false;
            this.autoStartOptiesToolStripMenuItem.Click += new System.EventHandler(this.autoStartOptiesToolStripMenuItem_Click);
            // 
            // unitsToolStripMenuItem
            // 
            this.unitsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.metricToolStripMenuItem,
            this.imperialToolStripMenuItem});
            this.unitsToolStripMenuItem.Name = "unitsToolStripMenuItem";
            this.unitsToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.unitsToolStripMenuItem.Text = "Units";
            // 
            // metricToolStripMenuItem
            // 
            this.metricToolStripMenuItem.Name = "metricToolStripMenuItem";
            this.metricToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.metricToolStripMenuItem.Text = "Metric";
            this.metricToolStripMenuItem.Click += new System.EventHandler(this.metricToolStripMenuItem_Click);
            // 
            // imperialToolStripMenuItem
            // 
            this.imperialToolStripMenuItem.Name = "imperialToolStripMenuItem";
            this.imperialToolStripMenuItem.Size = new System.Drawing.Size(117, 22);
            this.imperialToolStripMenuItem.Text = "Imperial";
            this.imperialToolStripMenuItem.Click += new System.EventHandler(this.imperialToolStripMenuItem_Click);
            // 
            // TimeBasedPlaybackToolStripMenuItem
            // 
            this.TimeBasedPlaybackToolStripMenuItem.CheckOnClick = true;
            this.TimeBasedPlaybackToolStripMenuItem.Name = "TimeBasedPlaybackToolStripMenuItem";
            this.TimeBasedPlaybackToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.TimeBasedPlaybackToolStripMenuItem.Text = "Time-based Playback";
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Checked = true;
            this.toolStripMenuItem4.CheckOnClick = true;
            this.toolStripMenuItem4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(240, 22);
            this.toolStripMenuItem4.Text = "View lock";
            // 
            // skipOnErrorToolStripMenuItem
            // 
            this.skipOnErrorToolStripMenuItem.Checked = true;
            this.skipOnErrorToolStripMenuItem.CheckOnClick = true;
            this.skipOnErrorToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.skipOnErrorToolStripMenuItem.Name = "skipOnErrorToolStripMenuItem";
            this.skipOnErrorToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.skipOnErrorToolStripMenuItem.Text = "Skip On Error";
            this.skipOnErrorToolStripMenuItem.Click += new System.EventHandler(this.skipOnErrorToolStripMenuItem_Click);
            // 
            // disableTumbnailviewUpdateToolStripMenuItem
            // 
            this.disableTumbnailviewUpdateToolStripMenuItem.CheckOnClick = true;
            this.disableTumbnailviewUpdateToolStripMenuItem.Name = "disableTumbnailviewUpdateToolStripMenuItem";
            this.disableTumbnailviewUpdateToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.disableTumbnailviewUpdateToolStripMenuItem.Text = "Disable tumbnailview update";
            this.disableTumbnailviewUpdateToolStripMenuItem.ToolTipText = "Disable image update of the thumbnailview in play mode.";
            this.disableTumbnailviewUpdateToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.disableTumbnailviewUpdateToolStripMenuItem_CheckStateChanged);
            // 
            // renderExternalCameraToolStripMenuItem
            // 
            this.renderExternalCameraToolStripMenuItem.CheckOnClick = true;
            this.renderExternalCameraToolStripMenuItem.Name = "renderExternalCameraToolStripMenuItem";
            this.renderExternalCameraToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.renderExternalCameraToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.renderExternalCameraToolStripMenuItem.Text = "Render External Camera";
            this.renderExternalCameraToolStripMenuItem.Click += new System.EventHandler(this.renderExternalCameraToolStripMenuItem_Click);
            // 
            // renderCompassToolStripMenuItem
            // 
            this.renderCompassToolStripMenuItem.CheckOnClick = true;
            this.renderCompassToolStripMenuItem.Enabled = false;
            this.renderCompassToolStripMenuItem.Name = "renderCompassToolStripMenuItem";
            this.renderCompassToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.renderCompassToolStripMenuItem.Text = "Render Compass";
            this.renderCompassToolStripMenuItem.Visible = false;
            this.renderCompassToolStripMenuItem.Click += new System.EventHandler(this.renderCompassToolStripMenuItem_Click);
            // 
            // viewControlToolStripMenuItem
            // 
            this.viewControlToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.demoToolStripMenuItem});
            this.viewControlToolStripMenuItem.Name = "viewControlToolStripMenuItem";
            this.viewControlToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.viewControlToolStripMenuItem.Text = "View Control";
            // 
            // demoToolStripMenuItem
            // 
            this.demoToolStripMenuItem.CheckOnClick = true;
            this.demoToolStripMenuItem.Name = "demoToolStripMenuItem";
            this.demoToolStripMenuItem.Size = new System.Drawing.Size(106, 22);
            this.demoToolStripMenuItem.Text = "Demo";
            this.demoToolStripMenuItem.Click += new System.EventHandler(this.demoToolStripMenuItem_Click);
            // 
            // betaToolStripMenuItem
            // 
            this.betaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.calibrationToolStripMenuItem,
            this.featureExtractoinToolStripMenuItem,
            this.dataToolStripMenuItem,
            this.layerAsStorageClientToolStripMenuItem});
            this.betaToolStripMenuItem.Name = "betaToolStripMenuItem";
            this.betaToolStripMenuItem.Size = new System.Drawing.Size(240, 22);
            this.betaToolStripMenuItem.Text = "Beta";
            // 
            // calibrationToolStripMenuItem
            // 
            this.calibrationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chessToolStripMenuItem});
            this.calibrationToolStripMenuItem.Name = "calibrationToolStripMenuItem";
            this.calibrationToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.calibrationToolStripMenuItem.Text = "Calibration";
            // 
            // chessToolStripMenuItem
            // 
            this.chessToolStripMenuItem.CheckOnClick = true;
            this.chessToolStripMenuItem.Name = "chessToolStripMenuItem";
            this.chessToolStripMenuItem.Size = new System.Drawing.Size(136, 22);
            this.chessToolStripMenuItem.Text = "ChessBoard";
            this.chessToolStripMenuItem.Click += new System.EventHandler(this.chessToolStripMenuItem_Click);
            // 
            // featureExtractoinToolStripMenuItem
            // 
            this.featureExtractoinToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.surfToolStripMenuItem});
            this.featureExtractoinToolStripMenuItem.Name = "featureExtractoinToolStripMenuItem";
            this.featureExtractoinToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.featureExtractoinToolStripMenuItem.Text = "3D Reconstruction";
            // 
            // surfToolStripMenuItem
            // 
            this.surfToolStripMenuItem.CheckOnClick = true;
            this.surfToolStripMenuItem.Name = "surfToolStripMenuItem";
            this.surfToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.surfToolStripMenuItem.Text = "3D Toolbox";
            this.surfToolStripMenuItem.Click += new System.EventHandler(this.surfToolStripMenuItem_Click);
            // 
            // dataToolStripMenuItem
            // 
            this.dataToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.generateFramesDatabaseToolStripMenuItem});
            this.dataToolStripMenuItem.Name = "dataToolStripMenuItem";
            this.dataToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.dataToolStripMenuItem.Text = "Data";
            // 
            // generateFramesDatabaseToolStripMenuItem
            // 
            this.generateFramesDatabaseToolStripMenuItem.Name = "generateFramesDatabaseToolStripMenuItem";
            this.generateFramesDatabaseToolStripMenuItem.Size = new System.Drawing.Size(213, 22);
            this.generateFramesDatabaseToolStripMenuItem.Text = "Generate Frames Database";
            this.generateFramesDatabaseToolStripMenuItem.Click += new System.EventHandler(this.generateFramesDatabaseToolStripMenuItem_Click);
            // 
            // layerAsStorageClientToolStripMenuItem
            // 
            this.layerAsStorageClientToolStripMenuItem.Name = "layerAsStorageClientToolStripMenuItem";
            this.layerAsStorageClientToolStripMenuItem.Size = new System.Drawing.Size(190, 22);
            this.layerAsStorageClientToolStripMenuItem.Text = "Layer as StorageClient";
            this.layerAsStorageClientToolStripMenuItem.Click += new System.EventHandler(this.layerAsStorageClientToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.userHelpToolStripMenuItem,
            this.licenseInformationToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // userHelpToolStripMenuItem
            // 
            this.userHelpToolStripMenuItem.Name = "userHelpToolStripMenuItem";
            this.userHelpToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.userHelpToolStripMenuItem.Text = "User Help";
            this.userHelpToolStripMenuItem.Click += new System.EventHandler(this.userHelpToolStripMenuItem_Click);
            // 
            // licenseInformationToolStripMenuItem
            // 
            this.licenseInformationToolStripMenuItem.Name = "licenseInformationToolStripMenuItem";
            this.licenseInformationToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.licenseInformationToolStripMenuItem.Text = "License information";
            this.licenseInformationToolStripMenuItem.Click += new System.EventHandler(this.licenseInformationToolStripMenuItem_Click);
            // 
            // selectRecordingSavePathToolStripMenuItem
            // 
            this.selectRecordingSavePathToolStripMenuItem.Name = "selectRecordingSavePathToolStripMenuItem";
            this.selectRecordingSavePathToolStripMenuItem.Size = new System.Drawing.Size(212, 22);
            this.selectRecordingSavePathToolStripMenuItem.Text = "Select recording save path";
            this.selectRecordingSavePathToolStripMenuItem.Click += new System.EventHandler(this.selectRecordingSavePathToolStripMenuItem_Click);
            // 
            // dockPanel1
            // 
            this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dockPanel1.DockBackColor = System.Drawing.SystemColors.Control;
            this.dockPanel1.DockBottomPortion = 0.32D;
            this.dockPanel1.Location = new System.Drawing.Point(0, 24);
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Size = new System.Drawing.Size(1170, 659);
            dockPanelGradient1.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient1.StartColor = System.Drawing.SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = System.Drawing.SystemColors.Control;
            tabGradient1.StartColor = System.Drawing.SystemColors.Control;
            tabGradient1.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.StartColor = System.Drawing.SystemColors.ControlLightLight;
            tabGradient2.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = System.Drawing.SystemColors.Control;
            dockPanelGradient2.StartColor = System.Drawing.SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            tabGradient3.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new System.Drawing.Font("Segoe UI", 9F);
            tabGradient4.EndColor = System.Drawing.SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = System.Drawing.SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = System.Drawing.SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = System.Drawing.SystemColors.Control;
            tabGradient5.StartColor = System.Drawing.SystemColors.Control;
            tabGradient5.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = System.Drawing.SystemColors.ControlLight;
            dockPanelGradient3.StartColor = System.Drawing.SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = System.Drawing.SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = System.Drawing.SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = System.Drawing.SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            this.dockPanel1.Theme = new WeifenLuo.WinFormsUI.Docking.VS2005Theme();
            this.dockPanel1.TabIndex = 3;
            // 
            // BaseApplicationForm
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1170, 705);
            this.Controls.Add(this.dockPanel1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = resources.GetObject("$this.Icon") as System.Drawing.Icon;
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "BaseApplicationForm";
            this.Text = "Telviren Movie Player";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.StatusStrip statusStrip1;
        protected System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem bestandToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private WeifenLuo.WinFormsUI.Docking.DockPanel dockPanel1;
        private System.Windows.Forms.ToolStripMenuItem openStreamToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem afsluitenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autoStartOptiesToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem gISToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem annotatiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layerManagerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newCameraConfiguraitonToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem goToFrameToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem TimeBasedPlaybackToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem optiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectRecordingSavePathToolStripMenuItem;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.ToolStripMenuItem inmeterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem licenseInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem userHelpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem videoExportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disableTumbnailviewUpdateToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem renderExternalCameraToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recentFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem telvirenMarkFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem iRColorImagingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renderCompassToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renderHeightToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewControlToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem demoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem betaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem calibrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem chessToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem featureExtractoinToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem surfToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateFramesDatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem downloadTilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem nclickMeasurementToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem openSessionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSessionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveSessionAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem layerAsStorageClientToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem surfaceMeasurementToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem orthoProjectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem saveViewToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem recordingMergingToolStripMenuItem;
        public System.Windows.Forms.ToolStripMenuItem skipOnErrorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem summaryBuilderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem unitsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem metricToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imperialToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem frameFeedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem lineOfSightToolStripMenuItem;
        protected System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
    }
}
