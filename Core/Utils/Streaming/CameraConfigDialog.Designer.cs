namespace Core.Utils.Streaming
{
    partial class CameraConfigDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.txtIP = new iptb.IPTextBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbKind = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lstCameras = new System.Windows.Forms.ListView();
            this.CamID = new System.Windows.Forms.ColumnHeader();
            this.Address = new System.Windows.Forms.ColumnHeader();
            this.Soort = new System.Windows.Forms.ColumnHeader();
            this.Server = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtNrXenics = new System.Windows.Forms.TextBox();
            this.chkXenics = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.chkSensoray = new System.Windows.Forms.CheckBox();
            this.chkLadyBug = new System.Windows.Forms.CheckBox();
            this.btnDelete = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.lstBonjour = new System.Windows.Forms.ListView();
            this.Type = new System.Windows.Forms.ColumnHeader();
            this.DevAddress = new System.Windows.Forms.ColumnHeader();
            this.btnAddBonjour = new System.Windows.Forms.Button();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.lstIQeye = new System.Windows.Forms.ListBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.btnAddProsilica = new System.Windows.Forms.Button();
            this.lstProsilica = new System.Windows.Forms.ListBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.btnAddWebCam = new System.Windows.Forms.Button();
            this.lstWebCam = new System.Windows.Forms.ListBox();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.btnAddArecont = new System.Windows.Forms.Button();
            this.lstArecont = new System.Windows.Forms.ListBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtRTSPUrl = new System.Windows.Forms.TextBox();
            this.btnRTSP = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabBonjour = new System.Windows.Forms.TabPage();
            this.tabWebCam = new System.Windows.Forms.TabPage();
            this.tabIQEye = new System.Windows.Forms.TabPage();
            this.tabProsilica = new System.Windows.Forms.TabPage();
            this.tabArecont = new System.Windows.Forms.TabPage();
            this.tabSony = new System.Windows.Forms.TabPage();
            this.gbSony = new System.Windows.Forms.GroupBox();
            this.btnSony = new System.Windows.Forms.Button();
            this.lstSony = new System.Windows.Forms.ListBox();
            this.button2 = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabBonjour.SuspendLayout();
            this.tabWebCam.SuspendLayout();
            this.tabIQEye.SuspendLayout();
            this.tabProsilica.SuspendLayout();
            this.tabArecont.SuspendLayout();
            this.tabSony.SuspendLayout();
            this.gbSony.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.txtIP);
            this.groupBox1.Controls.Add(this.btnAdd);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cmbKind);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(409, 289);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(258, 84);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Handmatig toevoegen";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(49, 19);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(128, 18);
            this.txtIP.TabIndex = 5;
            this.txtIP.ToolTipText = "";
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(184, 19);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(70, 38);
            this.btnAdd.TabIndex = 4;
            this.btnAdd.Text = "Toevoegen";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Soort";
            // 
            // cmbKind
            // 
            this.cmbKind.FormattingEnabled = true;
            this.cmbKind.Items.AddRange(new object[] {
            "Axis",
            "IQeye",
            "Valvobex",
            "Single Axis",
            "Prosilica",
            "Arecont",
            "Mobotix",
            "Sony",
            "SamsungPTZ"});
            this.cmbKind.Location = new System.Drawing.Point(50, 43);
            this.cmbKind.Name = "cmbKind";
            this.cmbKind.Size = new System.Drawing.Size(128, 21);
            this.cmbKind.TabIndex = 6;
            this.cmbKind.Text = "Mobotix";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "IP";
            // 
            // lstCameras
            // 
            this.lstCameras.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.CamID,
            this.Address,
            this.Soort,
            this.Server});
            this.lstCameras.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstCameras.HideSelection = false;
            this.lstCameras.Location = new System.Drawing.Point(1, 17);
            this.lstCameras.Name = "lstCameras";
            this.lstCameras.Size = new System.Drawing.Size(204, 256);
            this.lstCameras.TabIndex = 2;
            this.lstCameras.UseCompatibleStateImageBehavior = false;
            this.lstCameras.View = System.Windows.Forms.View.Details;
            // 
            // CamID
            // 
            this.CamID.Text = "ID";
            this.CamID.Width = 35;
            // 
            // Address
            // 
            this.Address.Text = "Address";
            this.Address.Width = 46;
            // 
            // Soort
            // 
            this.Soort.Text = "Soort";
            this.Soort.Width = 50;
            // 
            // Server
            // 
            this.Server.Text = "Server";
            this.Server.Width = 69;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtNrXenics);
            this.groupBox2.Controls.Add(this.chkXenics);
            this.groupBox2.Controls.Add(this.btnClose);
            this.groupBox2.Controls.Add(this.chkSensoray);
            this.groupBox2.Controls.Add(this.chkLadyBug);
            this.groupBox2.Controls.Add(this.btnDelete);
            this.groupBox2.Controls.Add(this.lstCameras);
            this.groupBox2.Location = new System.Drawing.Point(12, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(211, 361);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Huidige camera's";
            // 
            // txtNrXenics
            // 
            this.txtNrXenics.Location = new System.Drawing.Point(8, 300);
            this.txtNrXenics.Name = "txtNrXenics";
            this.txtNrXenics.Size = new System.Drawing.Size(33, 20);
            this.txtNrXenics.TabIndex = 13;
            this.txtNrXenics.Text = "1";
            // 
            // chkXenics
            // 
            this.chkXenics.AutoSize = true;
            this.chkXenics.Location = new System.Drawing.Point(46, 302);
            this.chkXenics.Name = "chkXenics";
            this.chkXenics.Size = new System.Drawing.Size(58, 17);
            this.chkXenics.TabIndex = 12;
            this.chkXenics.Text = "Xenics";
            this.chkXenics.UseVisualStyleBackColor = true;
            this.chkXenics.CheckedChanged += new System.EventHandler(this.chkXenics_CheckedChanged);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(107, 324);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(95, 31);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Gereed";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // chkSensoray
            // 
            this.chkSensoray.AutoSize = true;
            this.chkSensoray.Location = new System.Drawing.Point(82, 279);
            this.chkSensoray.Name = "chkSensoray";
            this.chkSensoray.Size = new System.Drawing.Size(70, 17);
            this.chkSensoray.TabIndex = 11;
            this.chkSensoray.Text = "Sensoray";
            this.chkSensoray.UseVisualStyleBackColor = true;
            this.chkSensoray.CheckedChanged += new System.EventHandler(this.chkSensoray_CheckedChanged);
            // 
            // chkLadyBug
            // 
            this.chkLadyBug.AutoSize = true;
            this.chkLadyBug.Location = new System.Drawing.Point(8, 279);
            this.chkLadyBug.Name = "chkLadyBug";
            this.chkLadyBug.Size = new System.Drawing.Size(68, 17);
            this.chkLadyBug.TabIndex = 10;
            this.chkLadyBug.Text = "LadyBug";
            this.chkLadyBug.UseVisualStyleBackColor = true;
            this.chkLadyBug.CheckedChanged += new System.EventHandler(this.chkLadyBug_CheckedChanged);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(8, 324);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(94, 31);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "Verwijder";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.lstBonjour);
            this.groupBox3.Controls.Add(this.btnAddBonjour);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(214, 232);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Bonjour devices";
            // 
            // lstBonjour
            // 
            this.lstBonjour.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Type,
            this.DevAddress});
            this.lstBonjour.Location = new System.Drawing.Point(9, 17);
            this.lstBonjour.Name = "lstBonjour";
            this.lstBonjour.Size = new System.Drawing.Size(197, 166);
            this.lstBonjour.TabIndex = 6;
            this.lstBonjour.UseCompatibleStateImageBehavior = false;
            this.lstBonjour.View = System.Windows.Forms.View.Details;
            this.lstBonjour.DoubleClick += new System.EventHandler(this.lstBonjour_DoubleClick);
            // 
            // Type
            // 
            this.Type.Text = "Type";
            this.Type.Width = 78;
            // 
            // DevAddress
            // 
            this.DevAddress.Text = "Address";
            this.DevAddress.Width = 110;
            // 
            // btnAddBonjour
            // 
            this.btnAddBonjour.Location = new System.Drawing.Point(20, 192);
            this.btnAddBonjour.Name = "btnAddBonjour";
            this.btnAddBonjour.Size = new System.Drawing.Size(153, 31);
            this.btnAddBonjour.TabIndex = 5;
            this.btnAddBonjour.Text = "Toevoegen";
            this.btnAddBonjour.UseVisualStyleBackColor = true;
            this.btnAddBonjour.Click += new System.EventHandler(this.btnAddBonjour_Click);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.button1);
            this.groupBox5.Controls.Add(this.lstIQeye);
            this.groupBox5.Location = new System.Drawing.Point(3, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(214, 114);
            this.groupBox5.TabIndex = 7;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "IQeye";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(25, 79);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(153, 26);
            this.button1.TabIndex = 5;
            this.button1.Text = "Toevoegen";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lstIQeye
            // 
            this.lstIQeye.FormattingEnabled = true;
            this.lstIQeye.Location = new System.Drawing.Point(6, 17);
            this.lstIQeye.Name = "lstIQeye";
            this.lstIQeye.Size = new System.Drawing.Size(203, 56);
            this.lstIQeye.TabIndex = 0;
            this.lstIQeye.DoubleClick += new System.EventHandler(this.lstIQeye_DoubleClick);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.btnAddProsilica);
            this.groupBox6.Controls.Add(this.lstProsilica);
            this.groupBox6.Location = new System.Drawing.Point(3, 3);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(214, 121);
            this.groupBox6.TabIndex = 8;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Prosilica";
            // 
            // btnAddProsilica
            // 
            this.btnAddProsilica.Location = new System.Drawing.Point(25, 80);
            this.btnAddProsilica.Name = "btnAddProsilica";
            this.btnAddProsilica.Size = new System.Drawing.Size(153, 26);
            this.btnAddProsilica.TabIndex = 5;
            this.btnAddProsilica.Text = "Toevoegen";
            this.btnAddProsilica.UseVisualStyleBackColor = true;
            this.btnAddProsilica.Click += new System.EventHandler(this.btnAddProsilica_Click);
            // 
            // lstProsilica
            // 
            this.lstProsilica.FormattingEnabled = true;
            this.lstProsilica.Location = new System.Drawing.Point(6, 17);
            this.lstProsilica.Name = "lstProsilica";
            this.lstProsilica.Size = new System.Drawing.Size(203, 56);
            this.lstProsilica.TabIndex = 0;
            this.lstProsilica.DoubleClick += new System.EventHandler(this.lstProsilica_DoubleClick);
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.btnAddWebCam);
            this.groupBox7.Controls.Add(this.lstWebCam);
            this.groupBox7.Location = new System.Drawing.Point(3, 3);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(214, 112);
            this.groupBox7.TabIndex = 9;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Webcam";
            // 
            // btnAddWebCam
            // 
            this.btnAddWebCam.Location = new System.Drawing.Point(25, 80);
            this.btnAddWebCam.Name = "btnAddWebCam";
            this.btnAddWebCam.Size = new System.Drawing.Size(153, 26);
            this.btnAddWebCam.TabIndex = 5;
            this.btnAddWebCam.Text = "Toevoegen";
            this.btnAddWebCam.UseVisualStyleBackColor = true;
            this.btnAddWebCam.Click += new System.EventHandler(this.btnAddWebCam_Click);
            // 
            // lstWebCam
            // 
            this.lstWebCam.FormattingEnabled = true;
            this.lstWebCam.Location = new System.Drawing.Point(6, 17);
            this.lstWebCam.Name = "lstWebCam";
            this.lstWebCam.Size = new System.Drawing.Size(203, 56);
            this.lstWebCam.TabIndex = 0;
            this.lstWebCam.DoubleClick += new System.EventHandler(this.lstWebCam_DoubleClick);
            // 
            // groupBox9
            // 
            this.groupBox9.Controls.Add(this.btnAddArecont);
            this.groupBox9.Controls.Add(this.lstArecont);
            this.groupBox9.Location = new System.Drawing.Point(3, 3);
            this.groupBox9.Name = "groupBox9";
            this.groupBox9.Size = new System.Drawing.Size(214, 121);
            this.groupBox9.TabIndex = 11;
            this.groupBox9.TabStop = false;
            this.groupBox9.Text = "Arecont";
            // 
            // btnAddArecont
            // 
            this.btnAddArecont.Location = new System.Drawing.Point(25, 80);
            this.btnAddArecont.Name = "btnAddArecont";
            this.btnAddArecont.Size = new System.Drawing.Size(153, 26);
            this.btnAddArecont.TabIndex = 5;
            this.btnAddArecont.Text = "Toevoegen";
            this.btnAddArecont.UseVisualStyleBackColor = true;
            this.btnAddArecont.Click += new System.EventHandler(this.btnAddArecont_Click);
            // 
            // lstArecont
            // 
            this.lstArecont.FormattingEnabled = true;
            this.lstArecont.Location = new System.Drawing.Point(6, 17);
            this.lstArecont.Name = "lstArecont";
            this.lstArecont.Size = new System.Drawing.Size(203, 56);
            this.lstArecont.TabIndex = 0;
            this.lstArecont.DoubleClick += new System.EventHandler(this.lstArecont_DoubleClick);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtRTSPUrl);
            this.groupBox4.Controls.Add(this.btnRTSP);
            this.groupBox4.Location = new System.Drawing.Point(239, 289);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(164, 84);
            this.groupBox4.TabIndex = 12;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "RTSP";
            // 
            // txtRTSPUrl
            // 
            this.txtRTSPUrl.Location = new System.Drawing.Point(9, 19);
            this.txtRTSPUrl.Name = "txtRTSPUrl";
            this.txtRTSPUrl.Size = new System.Drawing.Size(145, 20);
            this.txtRTSPUrl.TabIndex = 6;
            // 
            // btnRTSP
            // 
            this.btnRTSP.Location = new System.Drawing.Point(7, 46);
            this.btnRTSP.Name = "btnRTSP";
            this.btnRTSP.Size = new System.Drawing.Size(120, 26);
            this.btnRTSP.TabIndex = 5;
            this.btnRTSP.Text = "Toevoegen";
            this.btnRTSP.UseVisualStyleBackColor = true;
            this.btnRTSP.Click += new System.EventHandler(this.btnRTSP_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabBonjour);
            this.tabControl1.Controls.Add(this.tabWebCam);
            this.tabControl1.Controls.Add(this.tabIQEye);
            this.tabControl1.Controls.Add(this.tabProsilica);
            this.tabControl1.Controls.Add(this.tabArecont);
            this.tabControl1.Controls.Add(this.tabSony);
            this.tabControl1.Location = new System.Drawing.Point(239, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(428, 271);
            this.tabControl1.TabIndex = 13;
            // 
            // tabBonjour
            // 
            this.tabBonjour.Controls.Add(this.groupBox3);
            this.tabBonjour.Location = new System.Drawing.Point(4, 22);
            this.tabBonjour.Name = "tabBonjour";
            this.tabBonjour.Padding = new System.Windows.Forms.Padding(3);
            this.tabBonjour.Size = new System.Drawing.Size(420, 245);
            this.tabBonjour.TabIndex = 0;
            this.tabBonjour.Text = "Bonjour";
            this.tabBonjour.UseVisualStyleBackColor = true;
            // 
            // tabWebCam
            // 
            this.tabWebCam.Controls.Add(this.groupBox7);
            this.tabWebCam.Location = new System.Drawing.Point(4, 22);
            this.tabWebCam.Name = "tabWebCam";
            this.tabWebCam.Padding = new System.Windows.Forms.Padding(3);
            this.tabWebCam.Size = new System.Drawing.Size(420, 245);
            this.tabWebCam.TabIndex = 1;
            this.tabWebCam.Text = "WebCams";
            this.tabWebCam.UseVisualStyleBackColor = true;
            // 
            // tabIQEye
            // 
            this.tabIQEye.Controls.Add(this.groupBox5);
            this.tabIQEye.Location = new System.Drawing.Point(4, 22);
            this.tabIQEye.Name = "tabIQEye";
            this.tabIQEye.Size = new System.Drawing.Size(420, 245);
            this.tabIQEye.TabIndex = 2;
            this.tabIQEye.Text = "IQEye";
            this.tabIQEye.UseVisualStyleBackColor = true;
            // 
            // tabProsilica
            // 
            this.tabProsilica.Controls.Add(this.groupBox6);
            this.tabProsilica.Location = new System.Drawing.Point(4, 22);
            this.tabProsilica.Name = "tabProsilica";
            this.tabProsilica.Size = new System.Drawing.Size(420, 245);
            this.tabProsilica.TabIndex = 3;
            this.tabProsilica.Text = "Prosilica";
            this.tabProsilica.UseVisualStyleBackColor = true;
            // 
            // tabArecont
            // 
            this.tabArecont.Controls.Add(this.groupBox9);
            this.tabArecont.Location = new System.Drawing.Point(4, 22);
            this.tabArecont.Name = "tabArecont";
            this.tabArecont.Size = new System.Drawing.Size(420, 245);
            this.tabArecont.TabIndex = 4;
            this.tabArecont.Text = "Arecont";
            this.tabArecont.UseVisualStyleBackColor = true;
            // 
            // tabSony
            // 
            this.tabSony.Controls.Add(this.gbSony);
            this.tabSony.Location = new System.Drawing.Point(4, 22);
            this.tabSony.Name = "tabSony";
            this.tabSony.Padding = new System.Windows.Forms.Padding(3);
            this.tabSony.Size = new System.Drawing.Size(420, 245);
            this.tabSony.TabIndex = 6;
            this.tabSony.Text = "Sony";
            this.tabSony.UseVisualStyleBackColor = true;
            // 
            // gbSony
            // 
            this.gbSony.Controls.Add(this.btnSony);
            this.gbSony.Controls.Add(this.lstSony);
            this.gbSony.Location = new System.Drawing.Point(6, 6);
            this.gbSony.Name = "gbSony";
            this.gbSony.Size = new System.Drawing.Size(214, 114);
            this.gbSony.TabIndex = 8;
            this.gbSony.TabStop = false;
            this.gbSony.Text = "Sony";
            // 
            // btnSony
            // 
            this.btnSony.Location = new System.Drawing.Point(25, 79);
            this.btnSony.Name = "btnSony";
            this.btnSony.Size = new System.Drawing.Size(153, 26);
            this.btnSony.TabIndex = 5;
            this.btnSony.Text = "Toevoegen";
            this.btnSony.UseVisualStyleBackColor = true;
            this.btnSony.Click += new System.EventHandler(this.btnSony_Click);
            // 
            // lstSony
            // 
            this.lstSony.FormattingEnabled = true;
            this.lstSony.Location = new System.Drawing.Point(6, 17);
            this.lstSony.Name = "lstSony";
            this.lstSony.Size = new System.Drawing.Size(203, 56);
            this.lstSony.TabIndex = 0;
            this.lstSony.DoubleClick += new System.EventHandler(this.lstSony_DoubleClick);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(25, 79);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(153, 26);
            this.button2.TabIndex = 5;
            this.button2.Text = "Toevoegen";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(6, 17);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(203, 56);
            this.listBox1.TabIndex = 0;
            // 
            // CameraConfigDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(676, 384);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraConfigDialog";
            this.Text = "Camera Configuration";
            this.Load += new System.EventHandler(this.CameraConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox9.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabBonjour.ResumeLayout(false);
            this.tabWebCam.ResumeLayout(false);
            this.tabIQEye.ResumeLayout(false);
            this.tabProsilica.ResumeLayout(false);
            this.tabArecont.ResumeLayout(false);
            this.tabSony.ResumeLayout(false);
            this.gbSony.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbKind;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView lstCameras;
        private System.Windows.Forms.ColumnHeader Address;
        private System.Windows.Forms.ColumnHeader Soort;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button btnAddBonjour;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ListBox lstIQeye;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button btnAddProsilica;
        private System.Windows.Forms.ListBox lstProsilica;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.Button btnAddWebCam;
        private System.Windows.Forms.ListBox lstWebCam;
        private System.Windows.Forms.CheckBox chkLadyBug;
        private System.Windows.Forms.ColumnHeader CamID;
        private System.Windows.Forms.ColumnHeader Server;
        private System.Windows.Forms.CheckBox chkSensoray;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Button btnAddArecont;
        private System.Windows.Forms.ListBox lstArecont;
        private System.Windows.Forms.CheckBox chkXenics;
        private System.Windows.Forms.ListView lstBonjour;
        private System.Windows.Forms.ColumnHeader Type;
        private System.Windows.Forms.ColumnHeader DevAddress;
        private iptb.IPTextBox txtIP;
        private System.Windows.Forms.TextBox txtNrXenics;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.TextBox txtRTSPUrl;
        private System.Windows.Forms.Button btnRTSP;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabBonjour;
        private System.Windows.Forms.TabPage tabWebCam;
        private System.Windows.Forms.TabPage tabIQEye;
        private System.Windows.Forms.TabPage tabProsilica;
        private System.Windows.Forms.TabPage tabArecont;
        private System.Windows.Forms.TabPage tabSony;
        private System.Windows.Forms.GroupBox gbSony;
        private System.Windows.Forms.Button btnSony;
        private System.Windows.Forms.ListBox lstSony;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ListBox listBox1;
    }
}
