using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Core.Models.Types;
using Core.Utils.OpenGL.Colours.ColourRamps;
using Core.Utils.Types;
using Core.Utils.UserControls;
using ObneNex;
using Tests.MainProgram;
using Tests.Visualizers;
using Xunit;

namespace Tests.Controls
{
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class IRControlPanelTests
    {
        private const int Cold = 30050; // 300.50 K, 27.35 °C, in hundredths of a Kelvin
        private const int Hot = 31050; // 310.50 K, 37.35 °C

        /// <summary>
        /// A thermal image of 64 x 48 as the camera gives it (BGRA): grey pixels whose low
        /// temperature byte is in blue, green and red and whose high byte is in alpha; the top
        /// half is cold, the bottom half hot.
        /// </summary>
        private static LordeTec ThermalImage()
        {
            var image = new LordeTec { Width = 64, Height = 48, Format = LordeTecFormat.Bgra, BytesPerChannel = 1, Stride = 64 * 4, Data = new byte[64 * 48 * 4] };
            for (int i = 0; i < 64 * 48; i++)
            {
                int temperature = i < 64 * 24 ? Cold : Hot;
                image.Data[i * 4] = image.Data[i * 4 + 1] = image.Data[i * 4 + 2] = (byte)(temperature & 255);
                image.Data[i * 4 + 3] = (byte)(temperature >> 8);
            }
            return image;
        }

        /// <summary>
        /// The program showing the thermal image on its single camera view, with the IR colour map
        /// switched on, as the licensed IR Thermal Imaging menu item switches it on.
        /// </summary>
        private static IRControlPanel ShowColourMap(RunningProgram program, out ObneNexDisplay display)
        {
            display = (ObneNexDisplay)program.Controller.Display;
            var windows = new CameraWindowConfiguration();
            windows.CameraWindows.Add(new CameraWindow { StreamIndex = 0 });
            var config = new CameraServerConfiguration();
            config.CameraServers.Add(new CameraServer("IR") { CameraWindowConfiguration = windows });
            display.View3D.SetCameraServerConfiguration(config);
            display.ChangeActiveDisplay("SINGLE_CAM");
            display.NewImage(0, ThermalImage());
            program.Controller.SetColorMapWindow(true);
            RunningProgram.Pump();
            return Ui.Field<IRControlPanel>(program.Controller, "_colorMapToolBar");
        }

        /// <summary>
        /// The colour the view gives a temperature: its place between the ends of the range (in
        /// Kelvin over 655) picks the entry of the default table, number 27. The view reads the
        /// temperature as (high byte + low byte / 256) / 255.
        /// </summary>
        private static void AssertColour(int temperature, IRControlPanel panel, Color seen)
        {
            double value = ((temperature >> 8) + (temperature & 255) / 256.0) / 255;
            double min = panel.GetRangeMinimum() / 655.0, max = panel.GetRangeMaximum() / 655.0;
            int entry = (int)Math.Round((value - min) / (max - min) * 255);
            byte[] table = new ColorTables(27).Colours;
            string message = "entry " + entry + " is " + table[entry * 3] + "," + table[entry * 3 + 1] + "," + table[entry * 3 + 2] + ", seen " + seen;
            Assert.True(Math.Abs(table[entry * 3] - seen.R) <= 12 && Math.Abs(table[entry * 3 + 1] - seen.G) <= 12 && Math.Abs(table[entry * 3 + 2] - seen.B) <= 12, message);
        }

        /// <summary>The view's picture: the colour in the cold half and in the hot half.</summary>
        private static Color[] Colours(ObneNexDisplay display)
        {
            using (Bitmap screen = display.View3D.CaptureScreen())
                return new[] { screen.GetPixel(screen.Width / 2, screen.Height / 4), screen.GetPixel(screen.Width / 2, screen.Height * 3 / 4) };
        }

        /// <summary>Double-clicks the control, as the user does.</summary>
        private static void DoubleClick(Control control)
        {
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Answers the temperature range prompt that the action opens with the given text (null
        /// cancels it) and returns the range the prompt offered.
        /// </summary>
        private static string AnswerRange(Action action, string text)
        {
            string offered = null;
            Ui.Answer<Form>(box =>
            {
                if (box.Text != "IR Temperature")
                    return false;
                var input = Ui.All(box).OfType<TextBox>().Single();
                offered = input.Text;
                if (text == null)
                {
                    box.CancelButton.PerformClick();
                }
                else
                {
                    input.Text = text;
                    box.AcceptButton.PerformClick();
                }
                return true;
            });
            action();
            return offered;
        }

        [Fact]
        public void ColourMapShowsTheTemperaturesOfAThermalImageInTheChosenTable()
        {
            using (var program = new RunningProgram())
            {
                ObneNexDisplay display;
                var panel = ShowColourMap(program, out display);
                Assert.Equal("IR Color Controls", panel.FindForm().Text);
                Assert.True(panel.Visible);

                // The list holds the 27 tables, the 16-bit and 8-bit ones and the custom range;
                // table 27 is chosen.
                var tables = Ui.Field<ComboBox>(panel, "comboBox");
                Assert.Equal(30, tables.Items.Count);
                Assert.Equal(26, panel.GetSelectedIndex());
                // The list, the range, the histogram and the profile stand one below the other.
                var bar = Ui.Field<RangeControlBar>(panel, "rangeControlBar");
                var histogram = Ui.Field<Chart>(panel, "chart1");
                var measurement = Ui.Field<Chart>(panel, "chart2");
                Assert.True(tables.Bottom <= bar.Top && bar.Bottom <= histogram.Top && histogram.Bottom <= measurement.Top, "the panel's parts overlap");

                // The histogram peaks at the image's two temperatures, in Celsius, and its axis
                // runs 2 K beyond them; the range is fitted to them as well.
                var peaks = histogram.Series[0].Points.OrderByDescending(p => p.YValues[0]).Take(2);
                Assert.Equal(new[] { 27.35, 37.35 }, peaks.Select(p => Math.Round(p.XValue, 2)).OrderBy(x => x));
                Assert.Equal(25, histogram.ChartAreas[0].AxisX.Minimum);
                Assert.Equal(39, histogram.ChartAreas[0].AxisX.Maximum);
                Assert.Equal(298, panel.GetRangeMinimum());
                Assert.Equal(312, panel.GetRangeMaximum());

                // The profile down the middle of the view goes from cold at the top to hot.
                var profile = measurement.Series[0].Points;
                Assert.Equal(27.35, Math.Round(profile.First().YValues[0], 2));
                Assert.Equal(37.35, Math.Round(profile.Last().YValues[0], 2));

                // The view shows each half in the colour of its temperature.
                var colours = Colours(display);
                AssertColour(Cold, panel, colours[0]);
                AssertColour(Hot, panel, colours[1]);
            }
        }

        [Fact]
        public void TypedFittedAndCustomRangesRecolourTheImageWhileAWrongRangeChangesNothing()
        {
            // A saved custom range file that cannot be read gives the default bands.
            string saved;
            using (var probe = new IRControlPanel())
                saved = Ui.Field<string>(probe, "SETTINGSFILENAME");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            File.WriteAllText(saved, "not a range file");
            using (var program = new RunningProgram())
            {
                ObneNexDisplay display;
                var panel = ShowColourMap(program, out display);
                File.Delete(saved);
                var bar = Ui.Field<RangeControlBar>(panel, "rangeControlBar");

                // Double-clicking the range offers it in Celsius; 20 to 40 °C is 293 to 313 K.
                Assert.Equal("25-39", AnswerRange(() => DoubleClick(bar), "20-40"));
                Assert.Equal(293, panel.GetRangeMinimum());
                Assert.Equal(313, panel.GetRangeMaximum());
                var colours = Colours(display);
                AssertColour(Cold, panel, colours[0]);
                AssertColour(Hot, panel, colours[1]);

                // A cancelled prompt and words that are no range leave it as it is.
                Assert.Equal("20-40", AnswerRange(() => DoubleClick(bar), null));
                AnswerRange(() => DoubleClick(bar), "warm");
                Assert.Equal(293, panel.GetRangeMinimum());
                Assert.Equal(313, panel.GetRangeMaximum());

                // Double-clicking the histogram fits the range to the image again.
                DoubleClick(Ui.Field<Chart>(panel, "chart1"));
                Assert.Equal(298, panel.GetRangeMinimum());
                Assert.Equal(312, panel.GetRangeMaximum());

                // The custom range colours each temperature by its band of the six default
                // ones: 20 to 30 °C yellow, 30 to 40 °C orange.
                var tables = Ui.Field<ComboBox>(panel, "comboBox");
                tables.Focus();
                tables.SelectedIndex = 29;
                colours = Colours(display);
                Assert.Equal(Color.Yellow.ToArgb(), colours[0].ToArgb());
                Assert.Equal(Color.Orange.ToArgb(), colours[1].ToArgb());

                // A band's prompt cancelled leaves the band as it was.
                var band = Ui.Field<Button>(panel, "button1");
                string text = band.Text;
                Color colour = band.BackColor;
                AnswerRange(() => band.PerformClick(), null);
                Assert.Equal(text, band.Text);
                Assert.Equal(colour, band.BackColor);
                Assert.Equal(colours, Colours(display));
            }
        }
    }
}
