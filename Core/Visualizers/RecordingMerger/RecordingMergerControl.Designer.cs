namespace Core.Visualizers.RecordingMerger
{
    partial class RecordingMergerControl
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
            this.groupBoxSelectRecordings = new System.Windows.Forms.GroupBox();
            this.labelSlave = new System.Windows.Forms.Label();
            this.buttonSlave = new System.Windows.Forms.Button();
            this.labelMaster = new System.Windows.Forms.Label();
            this.buttonMaster = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelOutput = new System.Windows.Forms.Label();
            this.buttonOutDir = new System.Windows.Forms.Button();
            this.groupBoxMergeStyle = new System.Windows.Forms.GroupBox();
            this.comboBoxMergeStyle = new System.Windows.Forms.ComboBox();
            this.groupBoxMege = new System.Windows.Forms.GroupBox();
            this.Merge = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.groupBoxSetup = new System.Windows.Forms.GroupBox();
            this.labelSetup = new System.Windows.Forms.Label();
            this.buttonSetup = new System.Windows.Forms.Button();
            this.groupBoxSelectRecordings.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxMergeStyle.SuspendLayout();
            this.groupBoxMege.SuspendLayout();
            this.groupBoxSetup.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxSelectRecordings
            // 
            this.groupBoxSelectRecordings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSelectRecordings.Controls.Add(this.labelSlave);
            this.groupBoxSelectRecordings.Controls.Add(this.buttonSlave);
            this.groupBoxSelectRecordings.Controls.Add(this.labelMaster);
            this.groupBoxSelectRecordings.Controls.Add(this.buttonMaster);
            this.groupBoxSelectRecordings.Location = new System.Drawing.Point(4, 4);
            this.groupBoxSelectRecordings.Name = "groupBoxSelectRecordings";
            this.groupBoxSelectRecordings.Size = new System.Drawing.Size(830, 97);
            this.groupBoxSelectRecordings.TabIndex = 0;
            this.groupBoxSelectRecordings.TabStop = false;
            this.groupBoxSelectRecordings.Text = "Select Recording";
            // 
            // labelSlave
            // 
            this.labelSlave.AutoSize = true;
            this.labelSlave.Location = new System.Drawing.Point(134, 62);
            this.labelSlave.Name = "labelSlave";
            this.labelSlave.Size = new System.Drawing.Size(16, 13);
            this.labelSlave.TabIndex = 3;
            this.labelSlave.Text = "...";
            // 
            // buttonSlave
            // 
            this.buttonSlave.Location = new System.Drawing.Point(6, 54);
            this.buttonSlave.Name = "buttonSlave";
            this.buttonSlave.Size = new System.Drawing.Size(112, 28);
            this.buttonSlave.TabIndex = 2;
            this.buttonSlave.Text = "Slave Recording";
            this.buttonSlave.UseVisualStyleBackColor = true;
            this.buttonSlave.Click += new System.EventHandler(this.buttonSlave_Click);
            // 
            // labelMaster
            // 
            this.labelMaster.AutoSize = true;
            this.labelMaster.Location = new System.Drawing.Point(135, 28);
            this.labelMaster.Name = "labelMaster";
            this.labelMaster.Size = new System.Drawing.Size(16, 13);
            this.labelMaster.TabIndex = 1;
            this.labelMaster.Text = "...";
            // 
            // buttonMaster
            // 
            this.buttonMaster.Location = new System.Drawing.Point(7, 20);
            this.buttonMaster.Name = "buttonMaster";
            this.buttonMaster.Size = new System.Drawing.Size(112, 28);
            this.buttonMaster.TabIndex = 0;
            this.buttonMaster.Text = "Master Recording";
            this.buttonMaster.UseVisualStyleBackColor = true;
            this.buttonMaster.Click += new System.EventHandler(this.buttonMaster_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.labelOutput);
            this.groupBox1.Controls.Add(this.buttonOutDir);
            this.groupBox1.Location = new System.Drawing.Point(4, 102);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(830, 58);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Directory that will contain Recordings";
            // 
            // labelOutput
            // 
            this.labelOutput.AutoSize = true;
            this.labelOutput.Location = new System.Drawing.Point(135, 28);
            this.labelOutput.Name = "labelOutput";
            this.labelOutput.Size = new System.Drawing.Size(16, 13);
            this.labelOutput.TabIndex = 1;
            this.labelOutput.Text = "...";
            // 
            // buttonOutDir
            // 
            this.buttonOutDir.Location = new System.Drawing.Point(7, 20);
            this.buttonOutDir.Name = "buttonOutDir";
            this.buttonOutDir.Size = new System.Drawing.Size(112, 28);
            this.buttonOutDir.TabIndex = 0;
            this.buttonOutDir.Text = "Working Directory";
            this.buttonOutDir.UseVisualStyleBackColor = true;
            this.buttonOutDir.Click += new System.EventHandler(this.buttonOutDir_Click);
            // 
            // groupBoxMergeStyle
            // 
            this.groupBoxMergeStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMergeStyle.Controls.Add(this.comboBoxMergeStyle);
            this.groupBoxMergeStyle.Location = new System.Drawing.Point(3, 221);
            this.groupBoxMergeStyle.Name = "groupBoxMergeStyle";
            this.groupBoxMergeStyle.Size = new System.Drawing.Size(830, 42);
            this.groupBoxMergeStyle.TabIndex = 5;
            this.groupBoxMergeStyle.TabStop = false;
            this.groupBoxMergeStyle.Text = "Merge Style";
            // 
            // comboBoxMergeStyle
            // 
            this.comboBoxMergeStyle.FormattingEnabled = true;
            this.comboBoxMergeStyle.Location = new System.Drawing.Point(7, 15);
            this.comboBoxMergeStyle.Name = "comboBoxMergeStyle";
            this.comboBoxMergeStyle.Size = new System.Drawing.Size(460, 21);
            this.comboBoxMergeStyle.TabIndex = 0;
            // 
            // groupBoxMege
            // 
            this.groupBoxMege.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMege.Controls.Add(this.Merge);
            this.groupBoxMege.Controls.Add(this.progressBar1);
            this.groupBoxMege.Location = new System.Drawing.Point(3, 269);
            this.groupBoxMege.Name = "groupBoxMege";
            this.groupBoxMege.Size = new System.Drawing.Size(830, 41);
            this.groupBoxMege.TabIndex = 6;
            this.groupBoxMege.TabStop = false;
            this.groupBoxMege.Text = "Merge";
            // 
            // Merge
            // 
            this.Merge.Enabled = false;
            this.Merge.Location = new System.Drawing.Point(749, 12);
            this.Merge.Name = "Merge";
            this.Merge.Size = new System.Drawing.Size(75, 23);
            this.Merge.TabIndex = 1;
            this.Merge.Text = "Merge";
            this.Merge.UseVisualStyleBackColor = true;
            this.Merge.Click += new System.EventHandler(this.Merge_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(6, 19);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(712, 12);
            this.progressBar1.TabIndex = 0;
            // 
            // groupBoxSetup
            // 
            this.groupBoxSetup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxSetup.Controls.Add(this.labelSetup);
            this.groupBoxSetup.Controls.Add(this.buttonSetup);
            this.groupBoxSetup.Location = new System.Drawing.Point(4, 161);
            this.groupBoxSetup.Name = "groupBoxSetup";
            this.groupBoxSetup.Size = new System.Drawing.Size(830, 58);
            this.groupBoxSetup.TabIndex = 5;
            this.groupBoxSetup.TabStop = false;
            this.groupBoxSetup.Text = "The Setup file containing Cameras from both recordings.";
            // 
            // labelSetup
            // 
            this.labelSetup.AutoSize = true;
            this.labelSetup.Location = new System.Drawing.Point(135, 28);
            this.labelSetup.Name = "labelSetup";
            this.labelSetup.Size = new System.Drawing.Size(16, 13);
            this.labelSetup.TabIndex = 1;
            this.labelSetup.Text = "...";
            // 
            // buttonSetup
            // 
            this.buttonSetup.Location = new System.Drawing.Point(7, 20);
            this.buttonSetup.Name = "buttonSetup";
            this.buttonSetup.Size = new System.Drawing.Size(112, 28);
            this.buttonSetup.TabIndex = 0;
            this.buttonSetup.Text = "Setup file";
            this.buttonSetup.UseVisualStyleBackColor = true;
            this.buttonSetup.Click += new System.EventHandler(this.buttonSetup_Click);
            // 
            // RecordingMergerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBoxSetup);
            this.Controls.Add(this.groupBoxMege);
            this.Controls.Add(this.groupBoxMergeStyle);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBoxSelectRecordings);
            this.Name = "RecordingMergerControl";
            this.Size = new System.Drawing.Size(837, 313);
            this.groupBoxSelectRecordings.ResumeLayout(false);
            this.groupBoxSelectRecordings.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxMergeStyle.ResumeLayout(false);
            this.groupBoxMege.ResumeLayout(false);
            this.groupBoxSetup.ResumeLayout(false);
            this.groupBoxSetup.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxSelectRecordings;
        private System.Windows.Forms.Button buttonMaster;
        private System.Windows.Forms.Label labelMaster;
        private System.Windows.Forms.Label labelSlave;
        private System.Windows.Forms.Button buttonSlave;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelOutput;
        private System.Windows.Forms.Button buttonOutDir;
        private System.Windows.Forms.GroupBox groupBoxMergeStyle;
        private System.Windows.Forms.ComboBox comboBoxMergeStyle;
        private System.Windows.Forms.GroupBox groupBoxMege;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button Merge;
        private System.Windows.Forms.GroupBox groupBoxSetup;
        private System.Windows.Forms.Label labelSetup;
        private System.Windows.Forms.Button buttonSetup;
    }
}
