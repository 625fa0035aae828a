namespace BaseApplication
{
    using BaseApplication.Properties;

    partial class UploadFile
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.OpenFileDialog dlgInputFile;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbWebserverUrl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        #pragma warning disable
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.btnUpload = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.dlgInputFile = new System.Windows.Forms.OpenFileDialog();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbWebserverUrl = new System.Windows.Forms.ComboBox();
            this.cmbExportFormat = new System.Windows.Forms.ComboBox();
            this.cmbSkip = new System.Windows.Forms.ComboBox();
            this.cmbRecordingType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtProjectName = new System.Windows.Forms.TextBox();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 419);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(201, 23);
            this.progressBar.TabIndex = 19;
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(12, 156);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(534, 257);
            this.txtLog.TabIndex = 18;
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(471, 419);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(75, 23);
            this.btnUpload.TabIndex = 17;
            this.btnUpload.Text = "Upload";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // dlgInputFile
            // 
            this.dlgInputFile.Filter = "Ladybug files|*.pgr|All files|*.*";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 22;
            this.label2.Text = "Website";
            // 
            // cmbWebserverUrl
            // 
            this.cmbWebserverUrl.FormattingEnabled = true;
            this.cmbWebserverUrl.Items.AddRange(new object[] {
            "http://demo.viewer.example/geoviewer",
            "http://203.0.113.108/geoviewer",
            "http://203.0.113.109/geoviewer",
            "http://localhost:8084/geoviewer"});
            this.cmbWebserverUrl.Location = new System.Drawing.Point(12, 24);
            this.cmbWebserverUrl.Name = "cmbWebserverUrl";
            this.cmbWebserverUrl.Size = new System.Drawing.Size(534, 21);
            this.cmbWebserverUrl.TabIndex = 26;
            this.cmbWebserverUrl.Text = "http://demo.viewer.example/geoviewer";
            // 
            // cmbExportFormat
            // 
            this.cmbExportFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExportFormat.FormattingEnabled = true;
            this.cmbExportFormat.Items.AddRange(new object[] {
            "Low quality",
            "Good quality",
            "Best quality"});
            this.cmbExportFormat.Location = new System.Drawing.Point(217, 422);
            this.cmbExportFormat.Name = "cmbExportFormat";
            this.cmbExportFormat.Size = new System.Drawing.Size(121, 21);
            this.cmbExportFormat.TabIndex = 24;
            // 
            // cmbSkip
            // 
            this.cmbSkip.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSkip.FormattingEnabled = true;
            this.cmbSkip.Items.AddRange(new object[] {
            "0 meter",
            "0.10 meter",
            "0.25 meter",
            "0.50 meter",
            "1 meter",
            "2,5 meter",
            "5 meter",
            "10 meter"});
            this.cmbSkip.Location = new System.Drawing.Point(344, 422);
            this.cmbSkip.Name = "cmbSkip";
            this.cmbSkip.Size = new System.Drawing.Size(121, 21);
            this.cmbSkip.TabIndex = 25;
            // 
            // cmbRecordingType
            // 
            this.cmbRecordingType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRecordingType.FormattingEnabled = true;
            this.cmbRecordingType.Items.AddRange(new object[] {
            "here list from typeofrecording"});
            this.cmbRecordingType.Location = new System.Drawing.Point(12, 129);
            this.cmbRecordingType.Name = "cmbRecordingType";
            this.cmbRecordingType.Size = new System.Drawing.Size(534, 21);
            this.cmbRecordingType.TabIndex = 27;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Projectname:";
            // 
            // txtProjectName
            // 
            this.txtProjectName.Location = new System.Drawing.Point(15, 64);
            this.txtProjectName.Name = "txtProjectName";
            this.txtProjectName.Size = new System.Drawing.Size(531, 20);
            this.txtProjectName.TabIndex = 29;
            // 
            // txtFilename
            // 
            this.txtFilename.Location = new System.Drawing.Point(15, 103);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new System.Drawing.Size(531, 20);
            this.txtFilename.TabIndex = 31;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Filename:";
            // 
            // UploadFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(558, 454);
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtProjectName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmbRecordingType);
            this.Controls.Add(this.cmbWebserverUrl);
            this.Controls.Add(this.cmbSkip);
            this.Controls.Add(this.cmbExportFormat);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.btnUpload);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UploadFile";
            this.RightToLeftLayout = true;
            this.ShowIcon = false;
            this.Text = "UploadFile";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #pragma warning restore
        #endregion

        private System.Windows.Forms.ComboBox cmbExportFormat;
        private System.Windows.Forms.ComboBox cmbSkip;
        private System.Windows.Forms.ComboBox cmbRecordingType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtProjectName;
        private System.Windows.Forms.TextBox txtFilename;
    }
}
