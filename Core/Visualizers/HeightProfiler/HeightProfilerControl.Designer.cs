namespace Core.Visualizers.HeightProfiler
{
    partial class HeightProfilerControl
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.ComponentModel.ComponentResourceManager resources = new Core.Utils.UserControls.PlaceholderResourceManager(typeof(HeightProfilerControl));
            this.SplitContainer = new System.Windows.Forms.SplitContainer();
            this.HeightChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.label1 = new System.Windows.Forms.Label();
            this.CompassControl = new Core.UserControls.GaugeControl.AGauge();
            this.SlopeVisibleButton = new System.Windows.Forms.Button();
            this.SlopeLabel = new System.Windows.Forms.Label();
            this.FinishLabel = new System.Windows.Forms.Label();
            this.StartLabel = new System.Windows.Forms.Label();
            this.ResetZoomButton = new System.Windows.Forms.Button();
            this.FinishIcon = new System.Windows.Forms.PictureBox();
            this.StartIcon = new System.Windows.Forms.PictureBox();
            this.SplitContainer.Panel1.SuspendLayout();
            this.SplitContainer.Panel2.SuspendLayout();
            this.SplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeightChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.FinishIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // SplitContainer
            // 
            this.SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer.Name = "SplitContainer";
            // 
            // SplitContainer.Panel1
            // 
            this.SplitContainer.Panel1.Controls.Add(this.HeightChart);
            // 
            // SplitContainer.Panel2
            // 
            this.SplitContainer.Panel2.Controls.Add(this.label1);
            this.SplitContainer.Panel2.Controls.Add(this.CompassControl);
            this.SplitContainer.Panel2.Controls.Add(this.SlopeVisibleButton);
            this.SplitContainer.Panel2.Controls.Add(this.SlopeLabel);
            this.SplitContainer.Panel2.Controls.Add(this.FinishLabel);
            this.SplitContainer.Panel2.Controls.Add(this.StartLabel);
            this.SplitContainer.Panel2.Controls.Add(this.ResetZoomButton);
            this.SplitContainer.Panel2.Controls.Add(this.FinishIcon);
            this.SplitContainer.Panel2.Controls.Add(this.StartIcon);
            this.SplitContainer.Size = new System.Drawing.Size(900, 300);
            this.SplitContainer.SplitterDistance = 600;
            this.SplitContainer.SplitterWidth = 2;
            this.SplitContainer.TabIndex = 0;
            // 
            // HeightChart
            // 
            this.HeightChart.BackColor = System.Drawing.SystemColors.Control;
            chartArea2.AlignWithChartArea = "SlopeArea";
            chartArea2.Area3DStyle.PointDepth = 1000;
            chartArea2.AxisX.LabelStyle.Format = "##";
            chartArea2.AxisX.MajorGrid.Enabled = false;
            chartArea2.AxisX.MinorTickMark.Enabled = true;
            chartArea2.AxisX.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea2.AxisX.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea2.AxisX.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea2.AxisX2.LabelStyle.Format = "##";
            chartArea2.AxisX2.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea2.AxisX2.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea2.AxisX2.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea2.AxisY.LabelStyle.Format = "##";
            chartArea2.AxisY.MajorGrid.Enabled = false;
            chartArea2.AxisY.MajorTickMark.Enabled = false;
            chartArea2.AxisY.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea2.AxisY.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea2.AxisY.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea2.AxisY2.LabelStyle.Format = "##";
            chartArea2.AxisY2.MajorGrid.Enabled = false;
            chartArea2.AxisY2.MajorTickMark.Enabled = false;
            chartArea2.AxisY2.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea2.AxisY2.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea2.AxisY2.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea2.BackImageAlignment = System.Windows.Forms.DataVisualization.Charting.ChartImageAlignmentStyle.Center;
            chartArea2.BackImageWrapMode = System.Windows.Forms.DataVisualization.Charting.ChartImageWrapMode.Scaled;
            chartArea2.CursorX.LineWidth = 0;
            chartArea2.CursorY.LineWidth = 0;
            chartArea2.Name = "HeightArea";
            chartArea3.AlignWithChartArea = "HeightArea";
            chartArea3.AxisX.LabelStyle.Format = "##";
            chartArea3.AxisX.MajorGrid.Enabled = false;
            chartArea3.AxisX.MinorTickMark.Enabled = true;
            chartArea3.AxisX.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea3.AxisX.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea3.AxisX.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea3.AxisX2.LabelStyle.Format = "##";
            chartArea3.AxisX2.MajorGrid.Enabled = false;
            chartArea3.AxisX2.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea3.AxisX2.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea3.AxisX2.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea3.AxisY.LabelStyle.Format = "##";
            chartArea3.AxisY.MajorGrid.Enabled = false;
            chartArea3.AxisY.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea3.AxisY.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea3.AxisY.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea3.AxisY2.LabelStyle.Format = "##";
            chartArea3.AxisY2.MajorGrid.Enabled = false;
            chartArea3.AxisY2.ScrollBar.BackColor = System.Drawing.SystemColors.Control;
            chartArea3.AxisY2.ScrollBar.ButtonColor = System.Drawing.SystemColors.ControlDark;
            chartArea3.AxisY2.ScrollBar.ButtonStyle = System.Windows.Forms.DataVisualization.Charting.ScrollBarButtonStyles.None;
            chartArea3.BackColor = System.Drawing.SystemColors.Control;
            chartArea3.CursorX.LineWidth = 0;
            chartArea3.CursorY.LineWidth = 0;
            chartArea3.Name = "SlopeArea";
            this.HeightChart.ChartAreas.Add(chartArea2);
            this.HeightChart.ChartAreas.Add(chartArea3);
            this.HeightChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.HeightChart.Location = new System.Drawing.Point(0, 0);
            this.HeightChart.Name = "HeightChart";
            series1.ChartArea = "HeightArea";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series1.Color = System.Drawing.Color.DarkGreen;
            series1.LegendText = "Height";
            series1.Name = "HeightSeries";
            series2.ChartArea = "SlopeArea";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series2.Name = "SlopeSeries";
            this.HeightChart.Series.Add(series1);
            this.HeightChart.Series.Add(series2);
            this.HeightChart.Size = new System.Drawing.Size(600, 300);
            this.HeightChart.TabIndex = 0;
            this.HeightChart.Text = "HeightChart";
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial Narrow", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(143, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 18);
            this.label1.TabIndex = 14;
            this.label1.Text = "North";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CompassControl
            // 
            this.CompassControl.BaseArcColor = System.Drawing.Color.White;
            this.CompassControl.BaseArcRadius = 360;
            this.CompassControl.BaseArcStart = -90;
            this.CompassControl.BaseArcSweep = 360;
            this.CompassControl.BaseArcWidth = 1;
            this.CompassControl.Cap_Idx = ((byte)(1));
            this.CompassControl.CapColors = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black,
        System.Drawing.Color.Black};
            this.CompassControl.CapPosition = new System.Drawing.Point(10, 10);
            this.CompassControl.CapsPosition = new System.Drawing.Point[] {
        new System.Drawing.Point(10, 10),
        new System.Drawing.Point(10, 10),
        new System.Drawing.Point(10, 10),
        new System.Drawing.Point(10, 10),
        new System.Drawing.Point(10, 10)};
            this.CompassControl.CapsText = new string[] {
        "",
        "",
        "",
        "",
        ""};
            this.CompassControl.CapText = "";
            this.CompassControl.Center = new System.Drawing.Point(64, 64);
            this.CompassControl.Location = new System.Drawing.Point(143, 24);
            this.CompassControl.MaxValue = 359F;
            this.CompassControl.MinValue = 0F;
            this.CompassControl.Name = "CompassControl";
            this.CompassControl.NeedleColor1 = Core.UserControls.GaugeControl.AGauge.NeedleColorEnum.Green;
            this.CompassControl.NeedleColor2 = System.Drawing.Color.White;
            this.CompassControl.NeedleRadius = 45;
            this.CompassControl.NeedleType = 0;
            this.CompassControl.NeedleWidth = 12;
            this.CompassControl.Range_Idx = ((byte)(0));
            this.CompassControl.RangeColor = System.Drawing.Color.LightGreen;
            this.CompassControl.RangeEnabled = false;
            this.CompassControl.RangeEndValue = 359F;
            this.CompassControl.RangeInnerRadius = 55;
            this.CompassControl.RangeOuterRadius = 50;
            this.CompassControl.RangesColor = new System.Drawing.Color[] {
        System.Drawing.Color.LightGreen,
        System.Drawing.Color.Red,
        System.Drawing.SystemColors.Control,
        System.Drawing.SystemColors.Control,
        System.Drawing.SystemColors.Control};
            this.CompassControl.RangesEnabled = new bool[] {
        false,
        false,
        false,
        false,
        false};
            this.CompassControl.RangesEndValue = new float[] {
        359F,
        400F,
        0F,
        0F,
        0F};
            this.CompassControl.RangesInnerRadius = new int[] {
        55,
        70,
        70,
        70,
        70};
            this.CompassControl.RangesOuterRadius = new int[] {
        50,
        80,
        80,
        80,
        80};
            this.CompassControl.RangesStartValue = new float[] {
        0F,
        300F,
        0F,
        0F,
        0F};
            this.CompassControl.RangeStartValue = 0F;
            this.CompassControl.ScaleLinesInterColor = System.Drawing.Color.Black;
            this.CompassControl.ScaleLinesInterInnerRadius = 35;
            this.CompassControl.ScaleLinesInterOuterRadius = 40;
            this.CompassControl.ScaleLinesInterWidth = 1;
            this.CompassControl.ScaleLinesMajorColor = System.Drawing.Color.Black;
            this.CompassControl.ScaleLinesMajorInnerRadius = 35;
            this.CompassControl.ScaleLinesMajorOuterRadius = 40;
            this.CompassControl.ScaleLinesMajorStepValue = 60F;
            this.CompassControl.ScaleLinesMajorWidth = 2;
            this.CompassControl.ScaleLinesMinorColor = System.Drawing.Color.Gray;
            this.CompassControl.ScaleLinesMinorInnerRadius = 35;
            this.CompassControl.ScaleLinesMinorNumOf = 9;
            this.CompassControl.ScaleLinesMinorOuterRadius = 40;
            this.CompassControl.ScaleLinesMinorWidth = 1;
            this.CompassControl.ScaleNumbersColor = System.Drawing.Color.Black;
            this.CompassControl.ScaleNumbersFormat = null;
            this.CompassControl.ScaleNumbersRadius = 50;
            this.CompassControl.ScaleNumbersRotation = 0;
            this.CompassControl.ScaleNumbersStartScaleLine = 0;
            this.CompassControl.ScaleNumbersStepScaleLines = 1;
            this.CompassControl.Size = new System.Drawing.Size(127, 128);
            this.CompassControl.TabIndex = 13;
            this.CompassControl.Text = "CompassControl";
            this.CompassControl.Value = 0F;
            // 
            // SlopeVisibleButton
            // 
            this.SlopeVisibleButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SlopeVisibleButton.BackgroundImage")));
            this.SlopeVisibleButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.SlopeVisibleButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SlopeVisibleButton.Location = new System.Drawing.Point(4, 143);
            this.SlopeVisibleButton.Name = "SlopeVisibleButton";
            this.SlopeVisibleButton.Size = new System.Drawing.Size(64, 64);
            this.SlopeVisibleButton.TabIndex = 12;
            this.SlopeVisibleButton.UseVisualStyleBackColor = true;
            this.SlopeVisibleButton.Click += new System.EventHandler(this.SlopeVisibleButton_Click);
            // 
            // SlopeLabel
            // 
            this.SlopeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SlopeLabel.Location = new System.Drawing.Point(74, 143);
            this.SlopeLabel.Name = "SlopeLabel";
            this.SlopeLabel.Size = new System.Drawing.Size(64, 64);
            this.SlopeLabel.TabIndex = 11;
            this.SlopeLabel.Text = "Slope";
            this.SlopeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FinishLabel
            // 
            this.FinishLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FinishLabel.Location = new System.Drawing.Point(74, 73);
            this.FinishLabel.Name = "FinishLabel";
            this.FinishLabel.Size = new System.Drawing.Size(64, 64);
            this.FinishLabel.TabIndex = 4;
            this.FinishLabel.Text = "Distance to Finish";
            this.FinishLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // StartLabel
            // 
            this.StartLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartLabel.Location = new System.Drawing.Point(73, 3);
            this.StartLabel.Name = "StartLabel";
            this.StartLabel.Size = new System.Drawing.Size(64, 64);
            this.StartLabel.TabIndex = 3;
            this.StartLabel.Text = "Distance from Start";
            this.StartLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ResetZoomButton
            // 
            this.ResetZoomButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ResetZoomButton.BackgroundImage")));
            this.ResetZoomButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ResetZoomButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResetZoomButton.Location = new System.Drawing.Point(4, 210);
            this.ResetZoomButton.Name = "ResetZoomButton";
            this.ResetZoomButton.Size = new System.Drawing.Size(64, 64);
            this.ResetZoomButton.TabIndex = 2;
            this.ResetZoomButton.UseVisualStyleBackColor = true;
            this.ResetZoomButton.Click += new System.EventHandler(this.ResetZoomButton_Click);
            // 
            // FinishIcon
            // 
            this.FinishIcon.Image = ((System.Drawing.Image)(resources.GetObject("FinishIcon.Image")));
            this.FinishIcon.Location = new System.Drawing.Point(4, 73);
            this.FinishIcon.Name = "FinishIcon";
            this.FinishIcon.Size = new System.Drawing.Size(64, 64);
            this.FinishIcon.TabIndex = 1;
            this.FinishIcon.TabStop = false;
            // 
            // StartIcon
            // 
            this.StartIcon.Image = ((System.Drawing.Image)(resources.GetObject("StartIcon.Image")));
            this.StartIcon.Location = new System.Drawing.Point(3, 3);
            this.StartIcon.Name = "StartIcon";
            this.StartIcon.Size = new System.Drawing.Size(64, 64);
            this.StartIcon.TabIndex = 0;
            this.StartIcon.TabStop = false;
            // 
            // HeightProfilerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.SplitContainer);
            this.Name = "HeightProfilerControl";
            this.Size = new System.Drawing.Size(900, 300);
            this.SplitContainer.Panel1.ResumeLayout(false);
            this.SplitContainer.Panel2.ResumeLayout(false);
            this.SplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HeightChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.FinishIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.StartIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer SplitContainer;
        private System.Windows.Forms.DataVisualization.Charting.Chart HeightChart;
        private System.Windows.Forms.PictureBox FinishIcon;
        private System.Windows.Forms.PictureBox StartIcon;
        private System.Windows.Forms.Button ResetZoomButton;
        private System.Windows.Forms.Label StartLabel;
        private System.Windows.Forms.Label FinishLabel;
        private System.Windows.Forms.Label SlopeLabel;
        private System.Windows.Forms.Button SlopeVisibleButton;
        private Core.UserControls.GaugeControl.AGauge CompassControl;
        private System.Windows.Forms.Label label1;
    }
}
