namespace Core.Utils.UserControls
{
    partial class RecordingSummary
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
            this.tbComments = new System.Windows.Forms.TextBox();
            this.Ldate = new System.Windows.Forms.Label();
            this.mtbDate = new System.Windows.Forms.MaskedTextBox();
            this.lRecorder = new System.Windows.Forms.Label();
            this.lClient = new System.Windows.Forms.Label();
            this.tbRecorder = new System.Windows.Forms.TextBox();
            this.tbClient = new System.Windows.Forms.TextBox();
            this.tbLocation = new System.Windows.Forms.TextBox();
            this.lLocation = new System.Windows.Forms.Label();
            this.tbCar = new System.Windows.Forms.TextBox();
            this.lCar = new System.Windows.Forms.Label();
            this.tbCameraSettings = new System.Windows.Forms.TextBox();
            this.lCameraSettings = new System.Windows.Forms.Label();
            this.tbFilePrefix = new System.Windows.Forms.TextBox();
            this.lFilePrefix = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // tbComments
            // 
            this.tbComments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tbComments.Location = new System.Drawing.Point(2, 83);
            this.tbComments.Multiline = true;
            this.tbComments.Name = "tbComments";
            this.tbComments.Size = new System.Drawing.Size(1159, 441);
            this.tbComments.TabIndex = 3;
            this.tbComments.Text = "Recording summary";
            // 
            // Ldate
            // 
            this.Ldate.AutoSize = true;
            this.Ldate.Location = new System.Drawing.Point(4, 8);
            this.Ldate.Name = "Ldate";
            this.Ldate.Size = new System.Drawing.Size(30, 13);
            this.Ldate.TabIndex = 4;
            this.Ldate.Text = "Date";
            // 
            // mtbDate
            // 
            this.mtbDate.Location = new System.Drawing.Point(62, 3);
            this.mtbDate.Mask = "00/00/0000";
            this.mtbDate.Name = "mtbDate";
            this.mtbDate.Size = new System.Drawing.Size(100, 20);
            this.mtbDate.TabIndex = 5;
            this.mtbDate.Text = "20112011";
            this.mtbDate.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.mtbDate.ValidatingType = typeof(System.DateTime);
            // 
            // lRecorder
            // 
            this.lRecorder.AutoSize = true;
            this.lRecorder.Location = new System.Drawing.Point(169, 8);
            this.lRecorder.Name = "lRecorder";
            this.lRecorder.Size = new System.Drawing.Size(51, 13);
            this.lRecorder.TabIndex = 6;
            this.lRecorder.Text = "Recorder";
            // 
            // lClient
            // 
            this.lClient.AutoSize = true;
            this.lClient.Location = new System.Drawing.Point(169, 36);
            this.lClient.Name = "lClient";
            this.lClient.Size = new System.Drawing.Size(33, 13);
            this.lClient.TabIndex = 7;
            this.lClient.Text = "Client";
            // 
            // tbRecorder
            // 
            this.tbRecorder.Location = new System.Drawing.Point(225, 3);
            this.tbRecorder.Name = "tbRecorder";
            this.tbRecorder.Size = new System.Drawing.Size(201, 20);
            this.tbRecorder.TabIndex = 8;
            this.tbRecorder.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbClient
            // 
            this.tbClient.Location = new System.Drawing.Point(225, 31);
            this.tbClient.Name = "tbClient";
            this.tbClient.Size = new System.Drawing.Size(201, 20);
            this.tbClient.TabIndex = 9;
            this.tbClient.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tbLocation
            // 
            this.tbLocation.Location = new System.Drawing.Point(225, 59);
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.Size = new System.Drawing.Size(201, 20);
            this.tbLocation.TabIndex = 11;
            this.tbLocation.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lLocation
            // 
            this.lLocation.AutoSize = true;
            this.lLocation.Location = new System.Drawing.Point(169, 64);
            this.lLocation.Name = "lLocation";
            this.lLocation.Size = new System.Drawing.Size(48, 13);
            this.lLocation.TabIndex = 10;
            this.lLocation.Text = "Location";
            // 
            // tbCar
            // 
            this.tbCar.Location = new System.Drawing.Point(62, 31);
            this.tbCar.Name = "tbCar";
            this.tbCar.Size = new System.Drawing.Size(100, 20);
            this.tbCar.TabIndex = 13;
            this.tbCar.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lCar
            // 
            this.lCar.AutoSize = true;
            this.lCar.Location = new System.Drawing.Point(4, 36);
            this.lCar.Name = "lCar";
            this.lCar.Size = new System.Drawing.Size(23, 13);
            this.lCar.TabIndex = 12;
            this.lCar.Text = "Car";
            // 
            // tbCameraSettings
            // 
            this.tbCameraSettings.Location = new System.Drawing.Point(522, 3);
            this.tbCameraSettings.Multiline = true;
            this.tbCameraSettings.Name = "tbCameraSettings";
            this.tbCameraSettings.Size = new System.Drawing.Size(637, 76);
            this.tbCameraSettings.TabIndex = 15;
            this.tbCameraSettings.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lCameraSettings
            // 
            this.lCameraSettings.AutoSize = true;
            this.lCameraSettings.Location = new System.Drawing.Point(434, 8);
            this.lCameraSettings.Name = "lCameraSettings";
            this.lCameraSettings.Size = new System.Drawing.Size(84, 13);
            this.lCameraSettings.TabIndex = 14;
            this.lCameraSettings.Text = "Camera Settings";
            // 
            // tbFilePrefix
            // 
            this.tbFilePrefix.Location = new System.Drawing.Point(62, 57);
            this.tbFilePrefix.Name = "tbFilePrefix";
            this.tbFilePrefix.Size = new System.Drawing.Size(100, 20);
            this.tbFilePrefix.TabIndex = 17;
            this.tbFilePrefix.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lFilePrefix
            // 
            this.lFilePrefix.AutoSize = true;
            this.lFilePrefix.Location = new System.Drawing.Point(4, 62);
            this.lFilePrefix.Name = "lFilePrefix";
            this.lFilePrefix.Size = new System.Drawing.Size(52, 13);
            this.lFilePrefix.TabIndex = 16;
            this.lFilePrefix.Text = "File Prefix";
            // 
            // RecordingSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tbFilePrefix);
            this.Controls.Add(this.lFilePrefix);
            this.Controls.Add(this.tbCameraSettings);
            this.Controls.Add(this.lCameraSettings);
            this.Controls.Add(this.tbCar);
            this.Controls.Add(this.lCar);
            this.Controls.Add(this.tbLocation);
            this.Controls.Add(this.lLocation);
            this.Controls.Add(this.tbClient);
            this.Controls.Add(this.tbRecorder);
            this.Controls.Add(this.lClient);
            this.Controls.Add(this.lRecorder);
            this.Controls.Add(this.mtbDate);
            this.Controls.Add(this.Ldate);
            this.Controls.Add(this.tbComments);
            this.MinimumSize = new System.Drawing.Size(200, 150);
            this.Name = "RecordingSummary";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(1162, 529);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbComments;
        private System.Windows.Forms.Label Ldate;
        private System.Windows.Forms.MaskedTextBox mtbDate;
        private System.Windows.Forms.Label lRecorder;
        private System.Windows.Forms.Label lClient;
        private System.Windows.Forms.TextBox tbRecorder;
        private System.Windows.Forms.TextBox tbClient;
        private System.Windows.Forms.TextBox tbLocation;
        private System.Windows.Forms.Label lLocation;
        private System.Windows.Forms.TextBox tbCar;
        private System.Windows.Forms.Label lCar;
        private System.Windows.Forms.TextBox tbCameraSettings;
        private System.Windows.Forms.Label lCameraSettings;
        private System.Windows.Forms.TextBox tbFilePrefix;
        private System.Windows.Forms.Label lFilePrefix;
    }
}
