/*
 * A user control that pairs a brightness track bar with a range bar and reports both through one
 * event. Either control's change handler raises that event with the brightness and the selected
 * range, given as fractions of the total range. Subscribers are held in a delegate field that is
 * updated without locking.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Displays.Interfaces;
using Core.Utils.UserControls;

namespace Core.Displays.PlayerCtrl
{
    public class BrightnessControl : System.Windows.Forms.UserControl
    {
        BrightnessChangedDelegate _brightnessChanged;
        private double _brightNess;
        private IContainer components;
        private TransparentTrackBar trackBar1;
        protected PictureBox pictureBox1;
        private ToolTip toolTip1;
        private RangeControlBar rangeControlBar1;

        /// <summary>
        /// Add and remove use a compare-exchange loop. If another thread replaces the delegate
        /// between the read and the write, the loop retries, so no subscription is lost.
        /// </summary>
        public event BrightnessChangedDelegate BrightnessChangedEvent
        {
            add
            {
                BrightnessChangedDelegate current;
                BrightnessChangedDelegate combined;
                do
                {
                    current = _brightnessChanged;
                    combined = (BrightnessChangedDelegate)System.Delegate.Combine(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _brightnessChanged, combined,
                current) != current);

            }
            remove
            {
                BrightnessChangedDelegate current;
                BrightnessChangedDelegate combined;
                do
                {
                    current = _brightnessChanged;
                    combined = (BrightnessChangedDelegate)System.Delegate.Remove(current, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _brightnessChanged, combined, current) != current);
            }
        }

        /// <summary>
        /// Gives subclasses the latest brightness, which is kept by the track bar handler.
        /// </summary>
        protected double BrightNess
        {
            get { return _brightNess; }
        }

        public BrightnessControl()
        {
            InitializeComponent();
            // 80 / 10.0 = 8. The change handler turns this into brightness 1.0, but no subscribers
            // exist yet, so only the field and the tooltip are updated.
            trackBar1.Value = (int)(trackBar1.Maximum / 10.0);
            rangeControlBar1.RangeMaximum = 100;
            rangeControlBar1.RangeMinimum = 0;
            rangeControlBar1.TotalMaximum = 100;
            rangeControlBar1.TotalMinimum = 0;
            rangeControlBar1.RangeChanged += RangeChanged;
        }

        /// <summary>
        /// Sends the range as fractions of the total span. For example, a range of 20..80 over
        /// 0..100 gives 0.2 and 0.8.
        /// </summary>
        void RangeChanged(object sender, EventArgs e)
        {
            if (_brightnessChanged != null)
            {
                _brightnessChanged(_brightNess, 1.0 * (rangeControlBar1.RangeMinimum - rangeControlBar1.TotalMinimum) / (rangeControlBar1.TotalMaximum - rangeControlBar1.TotalMinimum), 1.0 * (rangeControlBar1.RangeMaximum - rangeControlBar1.TotalMinimum) / (rangeControlBar1.TotalMaximum - rangeControlBar1.TotalMinimum));
            }
        }

        private void _tbBrightNess_ValueChanged(object sender, EventArgs e)
        {
            // Scales the track bar onto 0..10. With Maximum 80, Value 40 gives 5.0, and each step
            // adds 0.125.
            _brightNess = 10.0 * trackBar1.Value / trackBar1.Maximum;
            string txt = "brightness correction : " + _brightNess;
            toolTip1.SetToolTip(trackBar1, txt);
            if (_brightnessChanged != null)
            {
                _brightnessChanged(_brightNess, 1.0 * (rangeControlBar1.RangeMinimum - rangeControlBar1.TotalMinimum) / (rangeControlBar1.TotalMaximum - rangeControlBar1.TotalMinimum), 1.0 * (rangeControlBar1.RangeMaximum - rangeControlBar1.TotalMinimum) / (rangeControlBar1.TotalMaximum - rangeControlBar1.TotalMinimum));
            }
        }

        /// <summary>
        /// Disposing components also disposes the tooltip, which was created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            trackBar1 = new TransparentTrackBar();
            pictureBox1 = new PictureBox();
            toolTip1 = new ToolTip(components);
            rangeControlBar1 = new RangeControlBar();
            ((ISupportInitialize)trackBar1).BeginInit();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // trackBar1
            trackBar1.BackColor = SystemColors.Control;
            trackBar1.Location = new Point(30, 4);
            trackBar1.Maximum = 80;
            trackBar1.Name = "trackBar1";
            trackBar1.Size = new Size(188, 45);
            trackBar1.TabIndex = 0;
            trackBar1.ValueChanged += _tbBrightNess_ValueChanged;
            // pictureBox1
            pictureBox1.Image = Properties.Resources.contrast;
            pictureBox1.InitialImage = Properties.Resources.contrast;
            pictureBox1.Location = new Point(9, 8);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(15, 19);
            pictureBox1.TabIndex = 10;
            pictureBox1.TabStop = false;
            // rangeControlBar1
            rangeControlBar1.DivisionNum = 25;
            rangeControlBar1.HeightOfBar = 5;
            rangeControlBar1.HeightOfMark = 20;
            rangeControlBar1.HeightOfTick = 5;
            rangeControlBar1.InnerColor = SystemColors.ControlLight;
            rangeControlBar1.Location = new Point(41, 37);
            rangeControlBar1.Name = "rangeControlBar1";
            rangeControlBar1.Orientation = RangeControlBar.RangeBarOrientation.Horizontal;
            rangeControlBar1.ScaleOrientation = RangeControlBar.TopBottomOrientation.Top;
            rangeControlBar1.Size = new Size(165, 33);
            rangeControlBar1.TabIndex = 11;
            rangeControlBar1.TotalMaximum = 100;
            rangeControlBar1.TotalMinimum = 0;
            rangeControlBar1.RangeMaximum = 100;
            rangeControlBar1.RangeMinimum = 0;
            // BrightnessControl
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            Controls.Add(rangeControlBar1);
            Controls.Add(pictureBox1);
            Controls.Add(trackBar1);
            Name = "BrightnessControl";
            Size = new Size(221, 96);
            ((ISupportInitialize)trackBar1).EndInit();
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
