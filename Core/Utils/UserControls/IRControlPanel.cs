/*
 * Combines a histogram chart, a measurement chart, a colormap combo box, a range slider and six
 * colour-range buttons into one collapsible panel for thermal data. Callers pass temperatures in
 * whole kelvin, and chart data in hundredths of kelvin. ConvertUnits turns these into Celsius or
 * Fahrenheit for display, and RevertUnits turns displayed integers back into kelvin. The unit is
 * fixed in the constructor from the "units" app setting. Settings.ColorRanges and the six buttons
 * mirror each other through MapRangesToButtons and MapButtonsToRanges, and the settings are read
 * from and written to an XML file. ShowPanel and ShowCustomRangePanel swap the range slider for
 * the buttons.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;


namespace Core.Utils.UserControls
{
    public partial class IRControlPanel : CollapsiblePanelArea
    {
        /// <summary>
        /// Settings live in a fixed file under the user's local application data folder; both
        /// SaveCustumRanges and LoadCustomRanges use this one path.
        /// </summary>
        private string SETTINGSFILENAME=Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\ObneNex\\IRControlPanelCustomRangeSettings.xml";
        /// <summary>
        /// Shared state for the range buttons: each ColorRanges entry is [lower kelvin, upper
        /// kelvin, ARGB colour], and index i belongs to Buttons[i].
        /// </summary>
        public IRControlPanelCustomRangeSettings Settings;
        /// <summary>
        /// Stays true unless the constructor finds the app setting "units" equal to "imperial";
        /// every ConvertUnits and RevertUnits call branches on it.
        /// </summary>
        private bool _metric = true;
        public bool Metric
        {
            get
            {
                return _metric;
            }
        }

        /// <summary>
        /// Buttons must be filled before any MapRangesToButtons call, because that method walks
        /// Buttons and indexes ColorRanges by the same position.
        /// </summary>
        public IRControlPanel()
        {
            //Initialize
            InitializeComponent();
            Buttons = new List<Button>();
            Buttons.Add(button1);
            Buttons.Add(button2);
            Buttons.Add(button3);
            Buttons.Add(button4);
            Buttons.Add(button5);
            Buttons.Add(button6);
            Settings =new IRControlPanelCustomRangeSettings();

            //Read from file
            if (File.Exists(SETTINGSFILENAME))
            {
                // ReadFromFile returns an empty settings object when reading throws, so a null
                // ColorRanges marks a failed or empty read as well as a null result.
                Settings = Settings.ReadFromFile(SETTINGSFILENAME);
                if (Settings == null || Settings.ColorRanges == null)
                {
                    // Falls back to the six built-in ranges so MapRangesToButtons always finds at
                    // least one entry per button.
                    Settings = new IRControlPanelCustomRangeSettings();
                    Settings.ColorRanges = new List<List<int>>();
                    SetDefaultRanges();
                }
                MapRangesToButtons();
            }
            else
            {
                Settings.ColorRanges = new List<List<int>>();
                SetDefaultRanges();
                MapRangesToButtons();
            }

            //Get Units from config file
            System.Collections.Specialized.NameValueCollection appSettings = System.Configuration.ConfigurationManager.AppSettings;
            String value;
            try
            {
                value = appSettings["units"];
                // The match is exact and case-sensitive; a missing key gives null, which does not
                // match, so metric stays the default.
                if ("imperial".Equals(value)) { _metric = false; }
            }
            catch (Exception exc) { Console.WriteLine(exc); }


            // The slider spans 223 K to 473 K, which shows as -50 to 200 in Celsius, or -58 to 392
            // in Fahrenheit after rounding.
            rangeControlBar.TotalMinimum = ConvertUnits(223);
            rangeControlBar.TotalMaximum = ConvertUnits(473);
  
            // The selected range starts as the whole span, so the slider opens fully open.
            rangeControlBar.RangeMinimum = rangeControlBar.TotalMinimum;
            rangeControlBar.RangeMaximum = rangeControlBar.TotalMaximum;


            //HISTOGRAM
            ChartArea histogramArea = chart1.ChartAreas[0];
            Series histogramSeries = chart1.Series[0];

            histogramSeries.ChartType = SeriesChartType.Area;
            histogramSeries.IsVisibleInLegend = false;

            histogramArea.AxisX.MajorGrid.Enabled = false;
            histogramArea.AxisX.MinorGrid.Enabled = false;
            histogramArea.AxisY.MajorGrid.Enabled = false;
            histogramArea.AxisY.MinorGrid.Enabled = false;

            histogramArea.AxisX.LabelStyle.Format = "0.0";
            histogramArea.AxisY.LabelStyle.Format = "0k";

            histogramArea.AxisX.LabelStyle.IsEndLabelVisible = true;
            histogramArea.AxisY.LabelStyle.IsEndLabelVisible = true;

            // 0 to 655 K covers the raw data scale, where 65535 hundredths of kelvin is about 655
            // K; in Celsius the axis runs -273 to 382, with an interval of 38.2.
            histogramArea.AxisX.Minimum = ConvertUnits(0);
            histogramArea.AxisX.Maximum = ConvertUnits(655);
            histogramArea.AxisX.Interval = histogramArea.AxisX.Maximum / 10;

            histogramArea.AxisY.Minimum = 0;
            // The Y axis starts at the full ushort count range; the "0k" format shows counts in
            // thousands, and SetHistogramData scales values to match that format.
            histogramArea.AxisY.Maximum = 65535;
            histogramArea.AxisY.Interval = histogramArea.AxisY.Maximum / 10;

            if (_metric)
            {
                histogramArea.AxisX.Title = "Temperature (Celsius)";
            }
            else
            {
                histogramArea.AxisX.Title = "Temperature (Fahrenheit)";
            }

            histogramArea.AxisY.Title = "Frequency";


            //MEASURE
            ChartArea measureArea = chart2.ChartAreas[0];
            Series measureSeries = chart2.Series[0];

            measureSeries.ChartType = SeriesChartType.Area;

            measureSeries.IsVisibleInLegend = false;

            measureArea.AxisX.MajorGrid.Enabled = false;
            measureArea.AxisX.MinorGrid.Enabled = false;
            measureArea.AxisY.MajorGrid.Enabled = false;
            measureArea.AxisY.MinorGrid.Enabled = false;

            measureArea.AxisX.LabelStyle.Format = "0";
            measureArea.AxisY.LabelStyle.Format ="0";

            measureArea.AxisX.LabelStyle.IsEndLabelVisible = true;
            measureArea.AxisY.LabelStyle.IsEndLabelVisible = true;

            // Here the axes are swapped relative to the histogram: temperature is on Y and pixel
            // position is on X.
            measureArea.AxisY.Minimum = ConvertUnits(0);
            measureArea.AxisY.Maximum = ConvertUnits(655);
            measureArea.AxisX.Interval = histogramArea.AxisX.Maximum / 10;

            measureArea.AxisX.Minimum = 0;
            measureArea.AxisX.Maximum = 65535;
            measureArea.AxisY.Interval = histogramArea.AxisY.Maximum / 10;

            measureArea.AxisX.Title = "Horizontal position at center of screen (px)";

            if (_metric)
            {
                measureArea.AxisY.Title = "Temperature (Celsius)";
            }
            else
            {
                measureArea.AxisY.Title = "Temperature (Fahrenheit)";
            }




    }


        /// <summary>
        /// Integer version uses 273 rather than 273.15, so 298 K shows as 25 °C, or 77 °F after
        /// Convert.ToInt32 rounding.
        /// </summary>
        public int ConvertUnits (int value)
        {
            int new_value = value - 273;
            if (!_metric) { new_value = Convert.ToInt32(IRControlPanel.ConvertCelsiusToFahrenheit(new_value)); }
            return new_value;
        }
        /// <summary>
        /// Used for data points, where fractions matter: 298.15 K gives 25.0 °C or 77.0 °F.
        /// </summary>
        public double ConvertUnits(double value)
        {
            double new_value = value - 273.15;
            if (!_metric) { new_value = IRControlPanel.ConvertCelsiusToFahrenheit(new_value); }
            return new_value;
        }
        /// <summary>
        /// Inverse of the integer ConvertUnits: 77 °F becomes 25 °C and then 298 K. Because of
        /// rounding, values that are not exact round-trip results may land one kelvin off.
        /// </summary>
        public int RevertUnits(int value)
        {
            int new_value = value;
            if (!_metric) { new_value = Convert.ToInt32(ConvertFahrenheitToCelsius(value)); }
            new_value += 273;
            return new_value;
        }

        public static double ConvertCelsiusToFahrenheit(double c)
        {
            return 1.8 * c + 32;
        }

        public static double ConvertFahrenheitToCelsius(double f)
        {
            return (5.0 / 9.0) * (f - 32);
        }

        /// <summary>
        /// Takes kelvin and silently ignores an empty or reversed span. For example, 273 and 373
        /// give an axis of 0 to 100 °C with an interval of 10, taken from the kelvin span.
        /// </summary>
        public void SetHistogramXAxisLimits(int min, int max)
        {
            if (max <= min)
                return;
            chart1.ChartAreas[0].AxisX.Minimum = ConvertUnits(min);
            chart1.ChartAreas[0].AxisX.Maximum = ConvertUnits(max);
            chart1.ChartAreas[0].AxisX.Interval = System.Math.Max(0, (max- min) / 10.0);
        }
        public void SetHistogramYAxisLimits(int min, int max)
        {
            if (max <= min)
                return;
            // Above 2000 counts the axis switches to thousands. For example, max 65535 gives a
            // maximum of 65.535 and an interval of 16.38 (max/4000), so there are about four
            // divisions either way.
            if (max > 2000)
            {
                chart1.ChartAreas[0].AxisY.Minimum = min/1000.0;
                chart1.ChartAreas[0].AxisY.Maximum = max/1000.0;
                chart1.ChartAreas[0].AxisY.Interval = System.Math.Max(0, (max / 4000.0));
                // SetHistogramData reads this format string to decide whether to divide counts by
                // 1000, so call this method before loading data, or the points will not match the
                // axis.
                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "0k";
            }
            else
            {
                chart1.ChartAreas[0].AxisY.Minimum = min;
                chart1.ChartAreas[0].AxisY.Maximum = max;
                chart1.ChartAreas[0].AxisY.Interval = System.Math.Max(0, (max / 4.0));
                chart1.ChartAreas[0].AxisY.LabelStyle.Format = "0";
            }
        }

        /// <summary>
        /// Rebuilds the series from scratch on each call, so earlier points and styling are dropped
        /// and then reapplied.
        /// </summary>
        public void SetHistogramData(ref uint[] data)
        {
            chart1.Series.Clear();
            chart1.Series.Add("Series1");

            chart1.Series[0].ChartType = SeriesChartType.Area;
            chart1.ChartAreas[0].BackColor = System.Drawing.SystemColors.ControlLight;
            chart1.Series[0].Color = Color.LightGreen;

            // Bin i stands for i/100 kelvin, so bin 29815 plots at 25 °C. Empty bins are skipped.
            // The array must hold at least 65534 entries.
            for (int i = 0; i < 65534; i++)
            {
                if (data[i] > 0)
                {
                    if (chart1.ChartAreas[0].AxisY.LabelStyle.Format == "0k")
                    {
                        chart1.Series[0].Points.AddXY(ConvertUnits((double) i / 100), (double) data[i] / 1000);
                    }
                    else
                    {
                        chart1.Series[0].Points.AddXY(ConvertUnits((double)i / 100), (double)data[i]);
                    }
                    
                }
            }

            chart1.Series[0].Sort(PointSortOrder.Ascending, "X");


            chart1.Update();
        }
    

        public void SetHistogramClickedHandler(EventHandler e)
        {
            chart1.DoubleClick += e;
        }
        public void SetMeasurementClickedHandler(EventHandler e)
        {
            chart2.DoubleClick += e;
        }
        public void SetRangeControlBarClickedHandler(EventHandler e)
        {
            rangeControlBar.DoubleClick += e;
        }

        public void SetMeasurementXTitle(string title)
        {
            chart2.ChartAreas[0].AxisX.Title = title;
        }

        public void SetMeasurementXAxisLimits(int min, int max)
        {
            if (max <= min)
                return;
            chart2.ChartAreas[0].AxisX.Minimum = min;
            chart2.ChartAreas[0].AxisX.Maximum = max;
            chart2.ChartAreas[0].AxisX.Interval = System.Math.Max(0, (max - min) / 10.0);
        }

        public void SetMeasurementYAxisLimits(int min, int max)
        {
            if (max <= min)
                return;
            chart2.ChartAreas[0].AxisY.Minimum = ConvertUnits(min);
            chart2.ChartAreas[0].AxisY.Maximum = ConvertUnits(max);
            // The interval uses the converted span, so four divisions appear whatever the unit.
            chart2.ChartAreas[0].AxisY.Interval = System.Math.Max(0, (ConvertUnits(max) - ConvertUnits(min))/ 4.0);
        }

        public void SetMeasurementData(ref ushort[] data)
        {
            chart2.Series.Clear();
            chart2.Series.Add("Series1");

            chart2.Series[0].ChartType = SeriesChartType.Area;

            chart2.ChartAreas[0].BackColor = System.Drawing.SystemColors.ControlLight;
            chart2.Series[0].Color = Color.LightGreen;


            // Only samples inside the current X axis limits are plotted, so
            // SetMeasurementXAxisLimits must keep that range within the array length. The default
            // of 0 to 65535 needs a full-size array.
            for (int i=(int)chart2.ChartAreas[0].AxisX.Minimum; i < chart2.ChartAreas[0].AxisX.Maximum; i++)
            {
                if (data[i] > 0)
                {
                    // Each sample is in hundredths of kelvin: 29815 becomes 298.15 K, which plots
                    // as 25 °C.
                    chart2.Series[0].Points.AddXY((double)i, ConvertUnits(data[i] / 100.0));
                }
            }

            chart2.Series[0].Sort(PointSortOrder.Ascending, "X");


           chart2.Update();
        }

        public void SetRangeChangedHandler(RangeControlBar.RangeChangedEventHandler args) 
        {
            rangeControlBar.RangeChanged += args;
        }
        public void SetRangeChangingHandler(RangeControlBar.RangeChangingEventHandler args) {
            rangeControlBar.RangeChanging += args;
        }
        public void EnableRangeControlBar(bool value)
        {
            rangeControlBar.Enabled = value;
        }
        /// <summary>
        /// The slider stores display units; these getters and setters take and return kelvin. For
        /// example, SetRangeMinimum(298) stores 25 in metric, and GetRangeMinimum then returns 298.
        /// </summary>
        public int GetRangeMinimum()
        {
            return RevertUnits(rangeControlBar.RangeMinimum);
        }
        public void SetRangeMinimum(int min)
        {
            rangeControlBar.RangeMinimum = ConvertUnits(min);
        }
        public int GetRangeMaximum()
        {
            return RevertUnits(rangeControlBar.RangeMaximum);
        }
        public void SetRangeMaximum(int max)
        {
            rangeControlBar.RangeMaximum = ConvertUnits(max);
        }
        public int GetTotalMinimum()
        {
            return RevertUnits(rangeControlBar.TotalMinimum);
        }
        public void SetTotalMinimum(int min)
        {
            rangeControlBar.TotalMinimum = ConvertUnits(min);
        }
        public int GetTotalMaximum()
        {
           return RevertUnits(rangeControlBar.TotalMaximum);
        }
        public void SetTotalMaximum(int max)
        {
            rangeControlBar.TotalMaximum = ConvertUnits(max);
        }

        //COMBO BOX METHODS************************************************

        public void SetComboBoxChangedHandler(EventHandler e)
        {
            comboBox.SelectedValueChanged += e;
        }

        public void SetComboBoxDrawHandler(DrawItemEventHandler e)
        {
            // Owner drawing has to be switched on, or DrawItem never fires.
            comboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            comboBox.DrawItem += e;
        }

        public bool IsComboBoxFocussed()
        {
            return comboBox.Focused;
        }

        //BUTTON METHODS AND HELPERS************************************************
        public void SetButtonClickedHandler(EventHandler e)
        {
            // One handler serves all six range buttons; it can tell them apart by the sender and
            // its index in Buttons.
            button1.Click += e;
            button2.Click += e;
            button3.Click += e;
            button4.Click += e;
            button5.Click += e;
            button6.Click += e;
        }

        public void SetResetButtonClickedHandler(EventHandler e)
        {
            button7.Click += e;
        }

        //COLORMAP METHODS AND HELPERS************************************************
        public int GetSelectedIndex()
        {
            return comboBox.SelectedIndex; 
        }
        public void SetSelectedColormapToDefault()
        {
            comboBox.Focus();
            // Index 26 requires the data source to hold at least 27 items, or this assignment
            // throws.
            comboBox.SelectedIndex = 26;
        }
        public void SetSelectedColormap(int index)
        {
            chart1.Focus(); // so user can't accidentally change with the scroll wheel
            comboBox.SelectedIndex = index;
        }
        public void SetItems(Object items)
        {
            // Replacing the data source resets the items the indices refer to.
            comboBox.DataSource = items;
        }

        public Color GetVisibleTextColor(Color c)
        {
            // Weighted brightness, truncated to int. For pure red (255,0,0) the value is about
            // 139, which gives black text; for pure blue (0,0,255) it is about 86, which gives
            // WhiteSmoke.
            double perceivedBrightness = ((int)System.Math.Sqrt(c.R * c.R * .299 + c.G * c.G * .587 + c.B * c.B * .114));

            if (perceivedBrightness >= 130)
            {
                return Color.Black;
            }
            else
            {
                return Color.WhiteSmoke;
            }
        }

        /// <summary>
        /// ColorRanges needs at least six entries, each with three values, or the indexing throws.
        /// </summary>
        public void MapRangesToButtons()
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                if (Settings.ColorRanges[i][0] != Settings.ColorRanges[i][1])
                {
                    // Labels are written as "lower\nupper" in display units; MapButtonsToRanges
                    // depends on this two-line format.
                    Buttons[i].Text = ConvertUnits(Settings.ColorRanges[i][0]) + "\n" + ConvertUnits(Settings.ColorRanges[i][1]);
                    Buttons[i].BackColor = Color.FromArgb(Settings.ColorRanges[i][2]);
                    Buttons[i].ForeColor = GetVisibleTextColor(Buttons[i].BackColor);
                }
                else
                {
                    // Both lines are the same value, which MapButtonsToRanges treats as an unused
                    // slot.
                    Buttons[i].Text = RevertUnits(0) + "\n" + RevertUnits(0);
                    Buttons[i].BackColor = Color.Black;
                    Buttons[i].ForeColor = Color.Black;
                }
            }

        }

        /// <summary>
        /// Clears first, so an empty label stops the loop early and leaves only the entries before
        /// it.
        /// </summary>
        public void MapButtonsToRanges()
        {
            Settings.ColorRanges.Clear();

            for (int i = 0; i < Buttons.Count; i++)
            {
                string text = Buttons[i].Text;
                if (String.IsNullOrEmpty(text))
                {
                    return;
                }

                string[] sep = {"\n"};
                // Each label must be two integer lines; Convert.ToInt32 throws on anything else,
                // and a label with no newline makes words[1] throw.
                string[] words = text.Split(sep, StringSplitOptions.None);

                if (words[0] != words[1])
                {
                    // Turns the displayed bounds back into kelvin, so 25 becomes 298 in metric,
                    // and keeps the button colour as ARGB.
                    Settings.ColorRanges.Add(new List<int> { RevertUnits(Convert.ToInt32(words[0])), RevertUnits(Convert.ToInt32(words[1])), Buttons[i].BackColor.ToArgb() });
                }
                else
                {
                    // Stores equal bounds and black, which MapRangesToButtons reads back as an
                    // unused slot.
                    Settings.ColorRanges.Add(new List<int> { ConvertUnits(0), ConvertUnits(0), Color.Black.ToArgb() });
                }
            }

        }

        public void SetDefaultRanges()
        {
            Settings.ColorRanges.Clear();
            // Six 10 K bands from 273 K to 333 K (0 to 60 °C), one for each button.
            Settings.ColorRanges.Add(new List<int> { 273, 283, Color.Green.ToArgb() });
            Settings.ColorRanges.Add(new List<int> { 283, 293, Color.GreenYellow.ToArgb() });
            Settings.ColorRanges.Add(new List<int> { 293, 303, Color.Yellow.ToArgb() });
            Settings.ColorRanges.Add(new List<int> { 303, 313, Color.Orange.ToArgb() });
            Settings.ColorRanges.Add(new List<int> { 313, 323, Color.DarkOrange.ToArgb() });
            Settings.ColorRanges.Add(new List<int> { 323, 333, Color.Red.ToArgb() });
        }

        /// <summary>
        /// Writes Settings as it stands, so button edits are only saved if MapButtonsToRanges ran
        /// first.
        /// </summary>
        public void SaveCustumRanges()
        {
            // WriteToFile catches and drops exceptions, so the caller gets no sign of whether the
            // write succeeded.
            Settings.WriteToFile(SETTINGSFILENAME);
        }

        public void LoadCustomRanges()
        {
            // The current settings are kept if the read gives null or no ranges. The buttons are
            // not relabelled here; MapRangesToButtons or ShowCustomRangePanel does that.
            IRControlPanelCustomRangeSettings loaded = Settings.ReadFromFile(SETTINGSFILENAME);
            if (loaded != null && loaded.ColorRanges != null)
            {
                Settings = loaded;
            }
        }

        /// <summary>
        /// Holds button1 to button6 in order; button7, the reset button, is kept out so range
        /// indexing stays at six.
        /// </summary>
        public List<Button> Buttons;

        /// <summary>
        /// Refreshes the labels first, then rebuilds the child list with the buttons in place of
        /// the range slider.
        /// </summary>
        public void ShowCustomRangePanel()
        {
            MapRangesToButtons();
            this.Controls.Clear();
            this.Controls.Add(comboBox);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.chart2);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart2)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Restores the designer layout: combo box, range slider and both charts, with no range
        /// buttons.
        /// </summary>
        public void ShowPanel()
        {
            this.Controls.Clear();
            this.Controls.Add(comboBox);
            this.Controls.Add(rangeControlBar);
            this.Controls.Add(this.chart1);
            this.Controls.Add(this.chart2);
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chart2)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Plain XML-serialisable container; each range list is written as a ColorRange element.
    /// </summary>
    public class IRControlPanelCustomRangeSettings{
        [System.Xml.Serialization.XmlArrayItem("ColorRange", typeof(List<int>))]
        public List<List<int>> ColorRanges { get; set; }

        [System.Xml.Serialization.XmlArrayItem("CustomColors", typeof(int))]
        public List<int> CustomColors { get;set; }

        /// <summary>
        /// Does not use the instance it is called on. It returns a fresh object whose ColorRanges
        /// is null if anything throws, or null if the file holds another type.
        /// </summary>
        public IRControlPanelCustomRangeSettings ReadFromFile(string fileName) {
            IRControlPanelCustomRangeSettings retVal = new IRControlPanelCustomRangeSettings();
            try {
                System.Xml.Serialization.XmlSerializer readerSettings =
                    new System.Xml.Serialization.XmlSerializer(typeof(IRControlPanelCustomRangeSettings));
                FileStream fileStreamSettings = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                retVal = readerSettings.Deserialize(fileStreamSettings) as IRControlPanelCustomRangeSettings;
                fileStreamSettings.Dispose();

            }
            catch(Exception) { }
            return retVal;
        }

        public void WriteToFile(string fileName) {
            try {
                System.Xml.Serialization.XmlSerializer readerSettings =
                    new System.Xml.Serialization.XmlSerializer(typeof(IRControlPanelCustomRangeSettings));
                // FileMode.Create overwrites an existing file; exceptions are caught and dropped
                // below.
                FileStream fileStreamSettings = new FileStream(fileName, FileMode.Create);
                readerSettings.Serialize(fileStreamSettings, this);
                fileStreamSettings.Dispose();
            }
            catch(Exception) { }
        }
    }

    
}
