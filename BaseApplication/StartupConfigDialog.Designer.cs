namespace BaseApplication
{
  /// <summary>
  /// Dialog to configure the telviren startup settings.
  /// </summary>
  partial class StartupConfigDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.txtServreConfigurationFile = new System.Windows.Forms.TextBox();
			this.btBrowseServerConfiguration = new System.Windows.Forms.Button();
			this.chkUseServerSettings = new System.Windows.Forms.CheckBox();
			this.chkStartStreaming = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.chkStartBroadcast = new System.Windows.Forms.CheckBox();
			this.txtBroadcast = new System.Windows.Forms.TextBox();
			this.cmbPorts = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtGPSRate = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.chbUseDefaultRecordingSummary = new System.Windows.Forms.CheckBox();
			this.gpGPS = new System.Windows.Forms.GroupBox();
			this.lLatitude = new System.Windows.Forms.Label();
			this.tbLatitude = new System.Windows.Forms.TextBox();
			this.lLongitude = new System.Windows.Forms.Label();
			this.tbLongitude = new System.Windows.Forms.TextBox();
			this.tbRecordingPath = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.chkShowRecorder = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.cmbViews = new System.Windows.Forms.ComboBox();
			this.ipStreamServer = new iptb.IPTextBox();
			this.gpGPS.SuspendLayout();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(447, 298);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 0;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(366, 298);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 1;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(13, 140);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(118, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "Server configuration file";
			// 
			// txtServreConfigurationFile
			// 
			this.txtServreConfigurationFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServreConfigurationFile.Location = new System.Drawing.Point(16, 157);
			this.txtServreConfigurationFile.Name = "txtServreConfigurationFile";
			this.txtServreConfigurationFile.Size = new System.Drawing.Size(425, 20);
			this.txtServreConfigurationFile.TabIndex = 3;
			// 
			// btBrowseServerConfiguration
			// 
			this.btBrowseServerConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btBrowseServerConfiguration.Location = new System.Drawing.Point(447, 155);
			this.btBrowseServerConfiguration.Name = "btBrowseServerConfiguration";
			this.btBrowseServerConfiguration.Size = new System.Drawing.Size(75, 23);
			this.btBrowseServerConfiguration.TabIndex = 4;
			this.btBrowseServerConfiguration.Text = "Browse";
			this.btBrowseServerConfiguration.UseVisualStyleBackColor = true;
			this.btBrowseServerConfiguration.Click += new System.EventHandler(this.btBrowseServerConfiguration_Click);
			// 
			// chkUseServerSettings
			// 
			this.chkUseServerSettings.AutoSize = true;
			this.chkUseServerSettings.Location = new System.Drawing.Point(19, 12);
			this.chkUseServerSettings.Name = "chkUseServerSettings";
			this.chkUseServerSettings.Size = new System.Drawing.Size(161, 17);
			this.chkUseServerSettings.TabIndex = 5;
			this.chkUseServerSettings.Text = "Load configuration at startup";
			this.chkUseServerSettings.UseVisualStyleBackColor = true;
			this.chkUseServerSettings.CheckedChanged += new System.EventHandler(this.chkUseServerSettings_CheckedChanged);
			// 
			// chkStartStreaming
			// 
			this.chkStartStreaming.AutoSize = true;
			this.chkStartStreaming.Location = new System.Drawing.Point(184, 35);
			this.chkStartStreaming.Name = "chkStartStreaming";
			this.chkStartStreaming.Size = new System.Drawing.Size(96, 17);
			this.chkStartStreaming.TabIndex = 6;
			this.chkStartStreaming.Text = "Start streaming";
			this.chkStartStreaming.UseVisualStyleBackColor = true;
			this.chkStartStreaming.CheckedChanged += new System.EventHandler(this.chkStartStreaming_CheckedChanged);
			// 
			// ipStreamServer
			// 
			this.ipStreamServer.Location = new System.Drawing.Point(109, 183);
			this.ipStreamServer.Name = "ipStreamServer";
			this.ipStreamServer.Size = new System.Drawing.Size(128, 18);
			this.ipStreamServer.TabIndex = 7;
			this.ipStreamServer.ToolTipText = "";
			this.ipStreamServer.Leave += new System.EventHandler(this.ipStreamServer_Leave);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 184);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(76, 13);
			this.label2.TabIndex = 8;
			this.label2.Text = "Storage server";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(16, 207);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(87, 13);
			this.label3.TabIndex = 10;
			this.label3.Text = "Broadcast server";
			// 
			// chkStartBroadcast
			// 
			this.chkStartBroadcast.AutoSize = true;
			this.chkStartBroadcast.Location = new System.Drawing.Point(19, 35);
			this.chkStartBroadcast.Name = "chkStartBroadcast";
			this.chkStartBroadcast.Size = new System.Drawing.Size(98, 17);
			this.chkStartBroadcast.TabIndex = 11;
			this.chkStartBroadcast.Text = "Start broadcast";
			this.chkStartBroadcast.UseVisualStyleBackColor = true;
			this.chkStartBroadcast.CheckedChanged += new System.EventHandler(this.chkStartBroadcast_CheckedChanged);
			// 
			// txtBroadcast
			// 
			this.txtBroadcast.Location = new System.Drawing.Point(109, 207);
			this.txtBroadcast.Name = "txtBroadcast";
			this.txtBroadcast.Size = new System.Drawing.Size(128, 20);
			this.txtBroadcast.TabIndex = 12;
			this.txtBroadcast.Leave += new System.EventHandler(this.txtBroadcast_Leave);
			// 
			// cmbPorts
			// 
			this.cmbPorts.FormattingEnabled = true;
			this.cmbPorts.Location = new System.Drawing.Point(109, 233);
			this.cmbPorts.Name = "cmbPorts";
			this.cmbPorts.Size = new System.Drawing.Size(128, 21);
			this.cmbPorts.TabIndex = 13;
			this.cmbPorts.SelectedIndexChanged += new System.EventHandler(this.cmbPorts_SelectedIndexChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(16, 236);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 13);
			this.label4.TabIndex = 14;
			this.label4.Text = "GPS poort";
			// 
			// txtGPSRate
			// 
			this.txtGPSRate.Location = new System.Drawing.Point(109, 261);
			this.txtGPSRate.Name = "txtGPSRate";
			this.txtGPSRate.Size = new System.Drawing.Size(100, 20);
			this.txtGPSRate.TabIndex = 15;
			this.txtGPSRate.Leave += new System.EventHandler(this.txtGPSRate_Leave);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(16, 264);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(50, 13);
			this.label5.TabIndex = 16;
			this.label5.Text = "GPS rate";
			// 
			// chbUseDefaultRecordingSummary
			// 
			this.chbUseDefaultRecordingSummary.AutoSize = true;
			this.chbUseDefaultRecordingSummary.Enabled = false;
			this.chbUseDefaultRecordingSummary.Location = new System.Drawing.Point(184, 12);
			this.chbUseDefaultRecordingSummary.Name = "chbUseDefaultRecordingSummary";
			this.chbUseDefaultRecordingSummary.Size = new System.Drawing.Size(180, 17);
			this.chbUseDefaultRecordingSummary.TabIndex = 17;
			this.chbUseDefaultRecordingSummary.Text = "Use Default Recording Summary";
			this.chbUseDefaultRecordingSummary.UseVisualStyleBackColor = true;
			this.chbUseDefaultRecordingSummary.CheckedChanged += new System.EventHandler(this.chbUseDefaultRecordingSummary_CheckedChanged);
			// 
			// gpGPS
			// 
			this.gpGPS.Controls.Add(this.lLatitude);
			this.gpGPS.Controls.Add(this.tbLatitude);
			this.gpGPS.Controls.Add(this.lLongitude);
			this.gpGPS.Controls.Add(this.tbLongitude);
			this.gpGPS.Location = new System.Drawing.Point(16, 58);
			this.gpGPS.Name = "gpGPS";
			this.gpGPS.Size = new System.Drawing.Size(193, 67);
			this.gpGPS.TabIndex = 18;
			this.gpGPS.TabStop = false;
			this.gpGPS.Text = "Default GPS Position";
			// 
			// lLatitude
			// 
			this.lLatitude.AutoSize = true;
			this.lLatitude.Location = new System.Drawing.Point(6, 42);
			this.lLatitude.Name = "lLatitude";
			this.lLatitude.Size = new System.Drawing.Size(45, 13);
			this.lLatitude.TabIndex = 20;
			this.lLatitude.Text = "Latitude";
			// 
			// tbLatitude
			// 
			this.tbLatitude.Location = new System.Drawing.Point(71, 39);
			this.tbLatitude.Name = "tbLatitude";
			this.tbLatitude.Size = new System.Drawing.Size(100, 20);
			this.tbLatitude.TabIndex = 19;
			this.tbLatitude.Leave += new System.EventHandler(this.tbLatitude_Leave);
			// 
			// lLongitude
			// 
			this.lLongitude.AutoSize = true;
			this.lLongitude.Location = new System.Drawing.Point(6, 17);
			this.lLongitude.Name = "lLongitude";
			this.lLongitude.Size = new System.Drawing.Size(54, 13);
			this.lLongitude.TabIndex = 18;
			this.lLongitude.Text = "Longitude";
			// 
			// tbLongitude
			// 
			this.tbLongitude.Location = new System.Drawing.Point(71, 14);
			this.tbLongitude.Name = "tbLongitude";
			this.tbLongitude.Size = new System.Drawing.Size(100, 20);
			this.tbLongitude.TabIndex = 17;
			this.tbLongitude.Leave += new System.EventHandler(this.tbLongitude_Leave);
			// 
			// tbRecordingPath
			// 
			this.tbRecordingPath.Location = new System.Drawing.Point(319, 62);
			this.tbRecordingPath.Name = "tbRecordingPath";
			this.tbRecordingPath.ReadOnly = true;
			this.tbRecordingPath.Size = new System.Drawing.Size(184, 20);
			this.tbRecordingPath.TabIndex = 21;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(233, 65);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(80, 13);
			this.label6.TabIndex = 22;
			this.label6.Text = "Recording path";
			// 
			// chkShowRecorder
			// 
			this.chkShowRecorder.AutoSize = true;
			this.chkShowRecorder.Location = new System.Drawing.Point(366, 13);
			this.chkShowRecorder.Name = "chkShowRecorder";
			this.chkShowRecorder.Size = new System.Drawing.Size(95, 17);
			this.chkShowRecorder.TabIndex = 23;
			this.chkShowRecorder.Text = "Show recorder";
			this.chkShowRecorder.UseVisualStyleBackColor = true;
			this.chkShowRecorder.CheckedChanged += new System.EventHandler(this.chkShowRecorder_CheckedChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(233, 97);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(64, 13);
			this.label7.TabIndex = 24;
			this.label7.Text = "default view";
			// 
			// cmbViews
			// 
			this.cmbViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbViews.FormattingEnabled = true;
			this.cmbViews.Location = new System.Drawing.Point(319, 94);
			this.cmbViews.Name = "cmbViews";
			this.cmbViews.Size = new System.Drawing.Size(184, 21);
			this.cmbViews.TabIndex = 25;
			this.cmbViews.SelectedIndexChanged += new System.EventHandler(this.cmbViews_SelectedIndexChanged);
			// 
			// StartupConfigDialog
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(534, 335);
			this.Controls.Add(this.cmbViews);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.chkShowRecorder);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.tbRecordingPath);
			this.Controls.Add(this.gpGPS);
			this.Controls.Add(this.chbUseDefaultRecordingSummary);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txtGPSRate);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.cmbPorts);
			this.Controls.Add(this.txtBroadcast);
			this.Controls.Add(this.chkStartBroadcast);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ipStreamServer);
			this.Controls.Add(this.chkStartStreaming);
			this.Controls.Add(this.chkUseServerSettings);
			this.Controls.Add(this.btBrowseServerConfiguration);
			this.Controls.Add(this.txtServreConfigurationFile);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(476, 169);
			this.Name = "StartupConfigDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Select startup configuration";
			this.gpGPS.ResumeLayout(false);
			this.gpGPS.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		#endregion

		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtServreConfigurationFile;
		private System.Windows.Forms.Button btBrowseServerConfiguration;
    private System.Windows.Forms.CheckBox chkUseServerSettings;
		private System.Windows.Forms.CheckBox chkStartStreaming;
    private iptb.IPTextBox ipStreamServer;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckBox chkStartBroadcast;
    private System.Windows.Forms.TextBox txtBroadcast;
    private System.Windows.Forms.ComboBox cmbPorts;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.TextBox txtGPSRate;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.CheckBox chbUseDefaultRecordingSummary;
    private System.Windows.Forms.GroupBox gpGPS;
    private System.Windows.Forms.Label lLongitude;
    private System.Windows.Forms.TextBox tbLongitude;
    private System.Windows.Forms.Label lLatitude;
    private System.Windows.Forms.TextBox tbLatitude;
    private System.Windows.Forms.TextBox tbRecordingPath;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.CheckBox chkShowRecorder;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.ComboBox cmbViews;
  }
}
