namespace Telviren.Vision.UserControls
{
    partial class CameraProperties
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
            this.groupBoxCameraProperties = new System.Windows.Forms.GroupBox();
            this.buttonSaveCameraConfig = new System.Windows.Forms.Button();
            this.groupBoxMessages = new System.Windows.Forms.GroupBox();
            this.textBoxMessages = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_di_6 = new System.Windows.Forms.TextBox();
            this.textBox_di_7 = new System.Windows.Forms.TextBox();
            this.textBox_di_8 = new System.Windows.Forms.TextBox();
            this.textBox_di_2 = new System.Windows.Forms.TextBox();
            this.textBox_di_3 = new System.Windows.Forms.TextBox();
            this.textBox_di_4 = new System.Windows.Forms.TextBox();
            this.textBox_di_5 = new System.Windows.Forms.TextBox();
            this.textBox_di_1 = new System.Windows.Forms.TextBox();
            this.groupBoxCameraPropIntrin = new System.Windows.Forms.GroupBox();
            this.textBox_in_33 = new System.Windows.Forms.TextBox();
            this.textBox_in_32 = new System.Windows.Forms.TextBox();
            this.textBox_in_31 = new System.Windows.Forms.TextBox();
            this.textBox_in_23 = new System.Windows.Forms.TextBox();
            this.textBox_in_22 = new System.Windows.Forms.TextBox();
            this.textBox_in_21 = new System.Windows.Forms.TextBox();
            this.textBox_in_13 = new System.Windows.Forms.TextBox();
            this.textBox_in_12 = new System.Windows.Forms.TextBox();
            this.textBox_in_11 = new System.Windows.Forms.TextBox();
            this.groupBoxCameraPropSelectCam = new System.Windows.Forms.GroupBox();
            this.buttonSaveCam = new System.Windows.Forms.Button();
            this.comboBoxSelectCam = new System.Windows.Forms.ComboBox();
            this.groupBoxCameraProperties.SuspendLayout();
            this.groupBoxMessages.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxCameraPropIntrin.SuspendLayout();
            this.groupBoxCameraPropSelectCam.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxCameraProperties
            // 
            this.groupBoxCameraProperties.Controls.Add(this.buttonSaveCameraConfig);
            this.groupBoxCameraProperties.Controls.Add(this.groupBoxMessages);
            this.groupBoxCameraProperties.Controls.Add(this.groupBox1);
            this.groupBoxCameraProperties.Controls.Add(this.groupBoxCameraPropIntrin);
            this.groupBoxCameraProperties.Controls.Add(this.groupBoxCameraPropSelectCam);
            this.groupBoxCameraProperties.Location = new System.Drawing.Point(13, 19);
            this.groupBoxCameraProperties.Name = "groupBoxCameraProperties";
            this.groupBoxCameraProperties.Size = new System.Drawing.Size(554, 473);
            this.groupBoxCameraProperties.TabIndex = 0;
            this.groupBoxCameraProperties.TabStop = false;
            this.groupBoxCameraProperties.Text = "Camera Properties";
            // 
            // buttonSaveCameraConfig
            // 
            this.buttonSaveCameraConfig.Location = new System.Drawing.Point(13, 301);
            this.buttonSaveCameraConfig.Name = "buttonSaveCameraConfig";
            this.buttonSaveCameraConfig.Size = new System.Drawing.Size(198, 23);
            this.buttonSaveCameraConfig.TabIndex = 4;
            this.buttonSaveCameraConfig.Text = "Save CameraConfiguration";
            this.buttonSaveCameraConfig.UseVisualStyleBackColor = true;
            this.buttonSaveCameraConfig.Click += new System.EventHandler(this.buttonSaveCameraConfig_Click);
            // 
            // groupBoxMessages
            // 
            this.groupBoxMessages.Controls.Add(this.textBoxMessages);
            this.groupBoxMessages.Location = new System.Drawing.Point(6, 339);
            this.groupBoxMessages.Name = "groupBoxMessages";
            this.groupBoxMessages.Size = new System.Drawing.Size(542, 123);
            this.groupBoxMessages.TabIndex = 3;
            this.groupBoxMessages.TabStop = false;
            this.groupBoxMessages.Text = "Messages";
            // 
            // textBoxMessages
            // 
            this.textBoxMessages.Location = new System.Drawing.Point(7, 19);
            this.textBoxMessages.Multiline = true;
            this.textBoxMessages.Name = "textBoxMessages";
            this.textBoxMessages.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxMessages.Size = new System.Drawing.Size(529, 98);
            this.textBoxMessages.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.textBox_di_6);
            this.groupBox1.Controls.Add(this.textBox_di_7);
            this.groupBox1.Controls.Add(this.textBox_di_8);
            this.groupBox1.Controls.Add(this.textBox_di_2);
            this.groupBox1.Controls.Add(this.textBox_di_3);
            this.groupBox1.Controls.Add(this.textBox_di_4);
            this.groupBox1.Controls.Add(this.textBox_di_5);
            this.groupBox1.Controls.Add(this.textBox_di_1);
            this.groupBox1.Location = new System.Drawing.Point(282, 86);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(266, 238);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Distorion Coefficients";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 205);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(13, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "8";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(9, 179);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(13, 13);
            this.label6.TabIndex = 14;
            this.label6.Text = "7";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(9, 153);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(13, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "6";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(9, 127);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(13, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "5";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 102);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(13, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "4";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 76);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(13, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "3";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(13, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "2";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(13, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "1";
            // 
            // textBox_di_6
            // 
            this.textBox_di_6.Location = new System.Drawing.Point(28, 150);
            this.textBox_di_6.Name = "textBox_di_6";
            this.textBox_di_6.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_6.TabIndex = 7;
            // 
            // textBox_di_7
            // 
            this.textBox_di_7.Location = new System.Drawing.Point(28, 176);
            this.textBox_di_7.Name = "textBox_di_7";
            this.textBox_di_7.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_7.TabIndex = 6;
            // 
            // textBox_di_8
            // 
            this.textBox_di_8.Location = new System.Drawing.Point(28, 202);
            this.textBox_di_8.Name = "textBox_di_8";
            this.textBox_di_8.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_8.TabIndex = 5;
            // 
            // textBox_di_2
            // 
            this.textBox_di_2.Location = new System.Drawing.Point(28, 47);
            this.textBox_di_2.Name = "textBox_di_2";
            this.textBox_di_2.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_2.TabIndex = 4;
            // 
            // textBox_di_3
            // 
            this.textBox_di_3.Location = new System.Drawing.Point(28, 73);
            this.textBox_di_3.Name = "textBox_di_3";
            this.textBox_di_3.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_3.TabIndex = 3;
            // 
            // textBox_di_4
            // 
            this.textBox_di_4.Location = new System.Drawing.Point(28, 99);
            this.textBox_di_4.Name = "textBox_di_4";
            this.textBox_di_4.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_4.TabIndex = 2;
            // 
            // textBox_di_5
            // 
            this.textBox_di_5.Location = new System.Drawing.Point(28, 125);
            this.textBox_di_5.Name = "textBox_di_5";
            this.textBox_di_5.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_5.TabIndex = 1;
            // 
            // textBox_di_1
            // 
            this.textBox_di_1.Location = new System.Drawing.Point(28, 24);
            this.textBox_di_1.Name = "textBox_di_1";
            this.textBox_di_1.Size = new System.Drawing.Size(232, 20);
            this.textBox_di_1.TabIndex = 0;
            // 
            // groupBoxCameraPropIntrin
            // 
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_33);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_32);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_31);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_23);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_22);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_21);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_13);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_12);
            this.groupBoxCameraPropIntrin.Controls.Add(this.textBox_in_11);
            this.groupBoxCameraPropIntrin.Location = new System.Drawing.Point(6, 86);
            this.groupBoxCameraPropIntrin.Name = "groupBoxCameraPropIntrin";
            this.groupBoxCameraPropIntrin.Size = new System.Drawing.Size(264, 108);
            this.groupBoxCameraPropIntrin.TabIndex = 1;
            this.groupBoxCameraPropIntrin.TabStop = false;
            this.groupBoxCameraPropIntrin.Text = "Intrinsic Matrix";
            // 
            // textBox_in_33
            // 
            this.textBox_in_33.Location = new System.Drawing.Point(171, 72);
            this.textBox_in_33.Name = "textBox_in_33";
            this.textBox_in_33.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_33.TabIndex = 8;
            // 
            // textBox_in_32
            // 
            this.textBox_in_32.Location = new System.Drawing.Point(89, 72);
            this.textBox_in_32.Name = "textBox_in_32";
            this.textBox_in_32.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_32.TabIndex = 7;
            // 
            // textBox_in_31
            // 
            this.textBox_in_31.Location = new System.Drawing.Point(7, 72);
            this.textBox_in_31.Name = "textBox_in_31";
            this.textBox_in_31.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_31.TabIndex = 6;
            // 
            // textBox_in_23
            // 
            this.textBox_in_23.Location = new System.Drawing.Point(171, 46);
            this.textBox_in_23.Name = "textBox_in_23";
            this.textBox_in_23.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_23.TabIndex = 5;
            // 
            // textBox_in_22
            // 
            this.textBox_in_22.Location = new System.Drawing.Point(89, 46);
            this.textBox_in_22.Name = "textBox_in_22";
            this.textBox_in_22.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_22.TabIndex = 4;
            // 
            // textBox_in_21
            // 
            this.textBox_in_21.Location = new System.Drawing.Point(7, 46);
            this.textBox_in_21.Name = "textBox_in_21";
            this.textBox_in_21.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_21.TabIndex = 3;
            // 
            // textBox_in_13
            // 
            this.textBox_in_13.Location = new System.Drawing.Point(171, 20);
            this.textBox_in_13.Name = "textBox_in_13";
            this.textBox_in_13.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_13.TabIndex = 2;
            // 
            // textBox_in_12
            // 
            this.textBox_in_12.Location = new System.Drawing.Point(89, 20);
            this.textBox_in_12.Name = "textBox_in_12";
            this.textBox_in_12.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_12.TabIndex = 1;
            // 
            // textBox_in_11
            // 
            this.textBox_in_11.Location = new System.Drawing.Point(7, 20);
            this.textBox_in_11.Name = "textBox_in_11";
            this.textBox_in_11.Size = new System.Drawing.Size(76, 20);
            this.textBox_in_11.TabIndex = 0;
            // 
            // groupBoxCameraPropSelectCam
            // 
            this.groupBoxCameraPropSelectCam.Controls.Add(this.buttonSaveCam);
            this.groupBoxCameraPropSelectCam.Controls.Add(this.comboBoxSelectCam);
            this.groupBoxCameraPropSelectCam.Location = new System.Drawing.Point(6, 19);
            this.groupBoxCameraPropSelectCam.Name = "groupBoxCameraPropSelectCam";
            this.groupBoxCameraPropSelectCam.Size = new System.Drawing.Size(358, 50);
            this.groupBoxCameraPropSelectCam.TabIndex = 0;
            this.groupBoxCameraPropSelectCam.TabStop = false;
            this.groupBoxCameraPropSelectCam.Text = "Select Camera";
            // 
            // buttonSaveCam
            // 
            this.buttonSaveCam.Location = new System.Drawing.Point(8, 19);
            this.buttonSaveCam.Name = "buttonSaveCam";
            this.buttonSaveCam.Size = new System.Drawing.Size(75, 21);
            this.buttonSaveCam.TabIndex = 5;
            this.buttonSaveCam.Text = "Save";
            this.buttonSaveCam.UseVisualStyleBackColor = true;
            this.buttonSaveCam.Click += new System.EventHandler(this.buttonSaveCam_Click);
            // 
            // comboBoxSelectCam
            // 
            this.comboBoxSelectCam.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectCam.FormattingEnabled = true;
            this.comboBoxSelectCam.Location = new System.Drawing.Point(107, 19);
            this.comboBoxSelectCam.Name = "comboBoxSelectCam";
            this.comboBoxSelectCam.Size = new System.Drawing.Size(230, 21);
            this.comboBoxSelectCam.TabIndex = 0;
            this.comboBoxSelectCam.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectCam_SelectedIndexChanged);
            // 
            // CameraProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxCameraProperties);
            this.Name = "CameraProperties";
            this.Size = new System.Drawing.Size(585, 503);
            this.groupBoxCameraProperties.ResumeLayout(false);
            this.groupBoxMessages.ResumeLayout(false);
            this.groupBoxMessages.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxCameraPropIntrin.ResumeLayout(false);
            this.groupBoxCameraPropIntrin.PerformLayout();
            this.groupBoxCameraPropSelectCam.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBoxCameraProperties;
        private System.Windows.Forms.GroupBox groupBoxCameraPropSelectCam;
        private System.Windows.Forms.ComboBox comboBoxSelectCam;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBoxCameraPropIntrin;
        private System.Windows.Forms.TextBox textBox_in_33;
        private System.Windows.Forms.TextBox textBox_in_32;
        private System.Windows.Forms.TextBox textBox_in_31;
        private System.Windows.Forms.TextBox textBox_in_23;
        private System.Windows.Forms.TextBox textBox_in_22;
        private System.Windows.Forms.TextBox textBox_in_21;
        private System.Windows.Forms.TextBox textBox_in_13;
        private System.Windows.Forms.TextBox textBox_in_12;
        private System.Windows.Forms.TextBox textBox_in_11;
        private System.Windows.Forms.TextBox textBox_di_6;
        private System.Windows.Forms.TextBox textBox_di_7;
        private System.Windows.Forms.TextBox textBox_di_8;
        private System.Windows.Forms.TextBox textBox_di_2;
        private System.Windows.Forms.TextBox textBox_di_3;
        private System.Windows.Forms.TextBox textBox_di_4;
        private System.Windows.Forms.TextBox textBox_di_5;
        private System.Windows.Forms.TextBox textBox_di_1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox groupBoxMessages;
        private System.Windows.Forms.TextBox textBoxMessages;
        private System.Windows.Forms.Button buttonSaveCameraConfig;
        private System.Windows.Forms.Button buttonSaveCam;
    }
}
