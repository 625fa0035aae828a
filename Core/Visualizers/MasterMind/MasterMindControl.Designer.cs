namespace Core.Visualizers.MasterMind
{
    partial class MasterMindControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.btExportForward = new System.Windows.Forms.Button();
            this.plotView1 = new OxyPlot.WindowsForms.Plot();
            this.plotView1Reverse = new OxyPlot.WindowsForms.Plot();
            this.nudPassengerHeight = new System.Windows.Forms.NumericUpDown();
            this.nudTargetHeight = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.nudMaxDistance = new System.Windows.Forms.NumericUpDown();
            this.nudMinDistance = new System.Windows.Forms.NumericUpDown();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.nudWarningFactor = new System.Windows.Forms.NumericUpDown();
            this.btnDemFileFolder = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassengerHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTargetHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWarningFactor)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btExportForward
            // 
            this.btExportForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExportForward.Location = new System.Drawing.Point(18, 337);
            this.btExportForward.Name = "btExportForward";
            this.btExportForward.Size = new System.Drawing.Size(109, 23);
            this.btExportForward.TabIndex = 0;
            this.btExportForward.Text = "export line of sight";
            this.btExportForward.UseVisualStyleBackColor = true;
            this.btExportForward.Click += new System.EventHandler(this.btExportForward_Click);
            // 
            // plotView1
            // 
            this.plotView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotView1.KeyboardPanHorizontalStep = 0.1D;
            this.plotView1.KeyboardPanVerticalStep = 0.1D;
            this.plotView1.Location = new System.Drawing.Point(3, 3);
            this.plotView1.Name = "plotView1";
            this.plotView1.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.plotView1.Size = new System.Drawing.Size(1060, 151);
            this.plotView1.TabIndex = 1;
            this.plotView1.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.plotView1.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.plotView1.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // plotView1Reverse
            // 
            this.plotView1Reverse.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotView1Reverse.KeyboardPanHorizontalStep = 0.1D;
            this.plotView1Reverse.KeyboardPanVerticalStep = 0.1D;
            this.plotView1Reverse.Location = new System.Drawing.Point(3, 160);
            this.plotView1Reverse.Name = "plotView1Reverse";
            this.plotView1Reverse.PanCursor = System.Windows.Forms.Cursors.Hand;
            this.plotView1Reverse.Size = new System.Drawing.Size(1060, 152);
            this.plotView1Reverse.TabIndex = 0;
            this.plotView1Reverse.ZoomHorizontalCursor = System.Windows.Forms.Cursors.SizeWE;
            this.plotView1Reverse.ZoomRectangleCursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.plotView1Reverse.ZoomVerticalCursor = System.Windows.Forms.Cursors.SizeNS;
            // 
            // nudPassengerHeight
            // 
            this.nudPassengerHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudPassengerHeight.DecimalPlaces = 2;
            this.nudPassengerHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudPassengerHeight.Location = new System.Drawing.Point(248, 340);
            this.nudPassengerHeight.Maximum = new decimal(new int[] {
            65563,
            0,
            0,
            0});
            this.nudPassengerHeight.Name = "nudPassengerHeight";
            this.nudPassengerHeight.Size = new System.Drawing.Size(68, 20);
            this.nudPassengerHeight.TabIndex = 3;
            this.nudPassengerHeight.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.nudPassengerHeight.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // nudTargetHeight
            // 
            this.nudTargetHeight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudTargetHeight.DecimalPlaces = 2;
            this.nudTargetHeight.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.nudTargetHeight.Location = new System.Drawing.Point(248, 369);
            this.nudTargetHeight.Maximum = new decimal(new int[] {
            65563,
            0,
            0,
            0});
            this.nudTargetHeight.Name = "nudTargetHeight";
            this.nudTargetHeight.Size = new System.Drawing.Size(68, 20);
            this.nudTargetHeight.TabIndex = 4;
            this.nudTargetHeight.Value = new decimal(new int[] {
            14,
            0,
            0,
            65536});
            this.nudTargetHeight.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(154, 342);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "passenger height";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(176, 371);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "target height";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(342, 371);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "max distance";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(345, 342);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(66, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "min distance";
            // 
            // nudMaxDistance
            // 
            this.nudMaxDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudMaxDistance.Location = new System.Drawing.Point(417, 369);
            this.nudMaxDistance.Maximum = new decimal(new int[] {
            65563,
            0,
            0,
            0});
            this.nudMaxDistance.Name = "nudMaxDistance";
            this.nudMaxDistance.Size = new System.Drawing.Size(71, 20);
            this.nudMaxDistance.TabIndex = 8;
            this.nudMaxDistance.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.nudMaxDistance.ValueChanged += new System.EventHandler(this.nudMaxDistance_ValueChanged);
            // 
            // nudMinDistance
            // 
            this.nudMinDistance.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudMinDistance.Location = new System.Drawing.Point(417, 340);
            this.nudMinDistance.Maximum = new decimal(new int[] {
            65563,
            0,
            0,
            0});
            this.nudMinDistance.Name = "nudMinDistance";
            this.nudMinDistance.Size = new System.Drawing.Size(71, 20);
            this.nudMinDistance.TabIndex = 7;
            this.nudMinDistance.Value = new decimal(new int[] {
            50,
            0,
            0,
            65536});
            this.nudMinDistance.ValueChanged += new System.EventHandler(this.nudMinDistance_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel1.Location = new System.Drawing.Point(0, 321);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1072, 1);
            this.panel1.TabIndex = 11;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(509, 371);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(74, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "warning factor";
            // 
            // nudWarningFactor
            // 
            this.nudWarningFactor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.nudWarningFactor.DecimalPlaces = 2;
            this.nudWarningFactor.Increment = new decimal(new int[] {
            5,
            0,
            0,
            131072});
            this.nudWarningFactor.Location = new System.Drawing.Point(589, 369);
            this.nudWarningFactor.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudWarningFactor.Name = "nudWarningFactor";
            this.nudWarningFactor.Size = new System.Drawing.Size(57, 20);
            this.nudWarningFactor.TabIndex = 12;
            this.nudWarningFactor.Value = new decimal(new int[] {
            9,
            0,
            0,
            65536});
            this.nudWarningFactor.ValueChanged += new System.EventHandler(this.nudWarningFactor_ValueChanged);
            // 
            // btnDemFileFolder
            // 
            this.btnDemFileFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDemFileFolder.Location = new System.Drawing.Point(894, 342);
            this.btnDemFileFolder.Name = "btnDemFileFolder";
            this.btnDemFileFolder.Size = new System.Drawing.Size(30, 23);
            this.btnDemFileFolder.TabIndex = 17;
            this.btnDemFileFolder.Text = "...";
            this.btnDemFileFolder.UseVisualStyleBackColor = true;
            this.btnDemFileFolder.Visible = false;
            this.btnDemFileFolder.Click += new System.EventHandler(this.btnDemFileFolder_Click);
            // 
            // label6
            // 
            this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(769, 347);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(119, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "select dem files location";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label6.Visible = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.plotView1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.plotView1Reverse, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1066, 315);
            this.tableLayoutPanel1.TabIndex = 19;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(1028, 156);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(35, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "label7";
            // 
            // MasterMindControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.btnDemFileFolder);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.nudWarningFactor);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.nudMaxDistance);
            this.Controls.Add(this.nudMinDistance);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudTargetHeight);
            this.Controls.Add(this.nudPassengerHeight);
            this.Controls.Add(this.btExportForward);
            this.Name = "MasterMindControl";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.Size = new System.Drawing.Size(1072, 408);
            ((System.ComponentModel.ISupportInitialize)(this.nudPassengerHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTargetHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudWarningFactor)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btExportForward;
        private OxyPlot.WindowsForms.Plot plotView1;
        private OxyPlot.WindowsForms.Plot plotView1Reverse;
        private System.Windows.Forms.NumericUpDown nudPassengerHeight;
        private System.Windows.Forms.NumericUpDown nudTargetHeight;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown nudMaxDistance;
        private System.Windows.Forms.NumericUpDown nudMinDistance;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown nudWarningFactor;
        private System.Windows.Forms.Button btnDemFileFolder;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label7;
    }
}
