namespace Core.Utils.UserControls
{
    partial class IRControlPanel
    {
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
        private System.Windows.Forms.DataVisualization.Charting.Chart chart2;
        private RangeControlBar rangeControlBar;
        private System.Windows.Forms.ComboBox comboBox;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.ToolTip tt;

        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            this.chart2 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.comboBox = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.button5 = new System.Windows.Forms.Button();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            this.tt = new System.Windows.Forms.ToolTip();
            this.rangeControlBar = new RangeControlBar();
            this.SuspendLayout();
            // 
            // chart1
            // 
            chartArea1.Name = "ChartArea1";
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Name = "chart1";
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series1.Legend = "Legend1";
            series1.Name = "Series1";
            this.chart1.Series.Add(series1);
            this.chart1.Size = new System.Drawing.Size(450, 200);
            this.chart1.TabIndex = 0;
            this.chart1.Text = "chart1";
            this.chart1.BackColor = System.Drawing.SystemColors.Control;
            this.tt.SetToolTip(this.chart1, "Double click for Auto Range");
            // 
            // chart2
            // 
            chartArea2.Name = "ChartArea2";
            this.chart2.ChartAreas.Add(chartArea2);
            this.chart2.Name = "chart2";
            series2.ChartArea = "ChartArea2";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Area;
            series2.Legend = "Legend2";
            series2.Name = "Series2";
            this.chart2.Series.Add(series2);
            this.chart2.Size = new System.Drawing.Size(450, 200);
            this.chart2.TabIndex = 0;
            this.chart2.Text = "chart2";
            this.chart2.BackColor = System.Drawing.SystemColors.Control;
            this.tt.SetToolTip(this.chart2, "Double click changes Horizontal/Vertical measurement");
            // 
            // comboBox
            // 
            this.comboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox.BackColor = System.Drawing.SystemColors.Control;
            this.comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox.Location = new System.Drawing.Point(3, 3);
            this.comboBox.Name = "comboBox";
            this.comboBox.Size = new System.Drawing.Size(160, 21);
            this.comboBox.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size * 2f, System.Drawing.FontStyle.Regular);
            this.comboBox.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Size = new System.Drawing.Size(40, 40);
            this.button1.Location = new System.Drawing.Point(10, 10);
            this.button1.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button2
            // 
            this.button2.Size = new System.Drawing.Size(40, 40);
            this.button2.Location = new System.Drawing.Point(10, 10);
            this.button2.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button3
            // 
            this.button3.Size = new System.Drawing.Size(40, 40);
            this.button3.Location = new System.Drawing.Point(10, 10);
            this.button3.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button4
            // 
            this.button4.Size = new System.Drawing.Size(40, 40);
            this.button4.Location = new System.Drawing.Point(10, 10);
            this.button4.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button5
            // 
            this.button5.Size = new System.Drawing.Size(40, 40);
            this.button5.Location = new System.Drawing.Point(10, 10);
            this.button5.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button6
            // 
            this.button6.Size = new System.Drawing.Size(40, 40);
            this.button6.Location = new System.Drawing.Point(10, 10);
            this.button6.Font = new System.Drawing.Font(this.comboBox.Font.FontFamily, this.comboBox.Font.Size / 2f, System.Drawing.FontStyle.Regular);
            this.button6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button7
            // 
            this.button7.Size = new System.Drawing.Size(20, 20);
            this.button7.Location = new System.Drawing.Point(10, 10);
            this.button7.Font = new System.Drawing.Font("Arial", this.comboBox.Font.Size / 3f, System.Drawing.FontStyle.Regular);
            this.button7.Text = "◄";
            this.button7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.tt.SetToolTip(this.button7, "Reset to default ranges");
            // 
            // rangeControlBar
            // 
            this.rangeControlBar.BackColor = System.Drawing.SystemColors.Control;
            this.rangeControlBar.DivisionNum = 10;
            this.rangeControlBar.HeightOfBar = 10;
            this.rangeControlBar.HeightOfMark = 12;
            this.rangeControlBar.HeightOfTick = 2;
            this.rangeControlBar.InnerColor = System.Drawing.Color.LightGreen;
            this.rangeControlBar.Location = new System.Drawing.Point(3, 9);
            this.rangeControlBar.Name = "rangeControlBar";
            this.rangeControlBar.Orientation = RangeControlBar.RangeBarOrientation.Horizontal;
            this.rangeControlBar.RangeMaximum = 1000;
            this.rangeControlBar.RangeMinimum = 1;
            this.rangeControlBar.ScaleOrientation = RangeControlBar.TopBottomOrientation.Both;
            this.rangeControlBar.Size = new System.Drawing.Size(280, 40);
            this.rangeControlBar.TabIndex = 0;
            this.rangeControlBar.TotalMaximum = 1;
            this.rangeControlBar.TotalMinimum = 0;
            this.rangeControlBar.AlwayShowValue = true;
            this.tt.SetToolTip(this.rangeControlBar, "Double click to set Temperature Range");
            // 
            // IRControlPanel
            // 
            this.Controls.Add(this.comboBox);
            this.Controls.Add(this.rangeControlBar);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.chart2);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart2)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
