/*
 * A WinForms visualizer lets the user pick a serial port and start or stop a Tracker on it. It
 * shows an arrow image rotated to each reported angle and passes the same angle to the mediator as
 * the view direction. Tracker updates arrive on the tracker's worker thread and are queued onto
 * the UI thread before any control is touched. The start/stop button toggles on whether _tracker
 * is null, and locks the port list while a tracker runs. Close stops any running tracker. A
 * Ninject module binds the control both as IVisualizer and as itself.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;

using System.Drawing;

using Core.Visualizers.Interfaces;
using Core.Visualizers.IRTracker.Properties;
using Core.Layers.Interfaces;
using Core.Displays.Interfaces;

using log4net;
using System.ComponentModel;

namespace Core.Visualizers.IRTracker
{
    public class IRTrackerControl : 
        UserControl, 
        IVisualizer
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(IRTrackerControl));

        /// <summary>
        /// Non-null exactly while a tracker is running; btnStartStop_Click uses it as its on/off
        /// state.
        /// </summary>
        private Tracker _tracker;
        /// <summary>
        /// Receives every tracker angle through SetViewDirection.
        /// </summary>
        private IMediator _mediator;

        private IContainer components;
        private Panel panel1;
        private ComboBox cmbPortNumbers;
        private Button btnStartStop;
        private PictureBox pbArrow;

        public string VisualizerName { get { return "IR Tracker"; } }

        public IRTrackerControl(IMediator mediator)
        {
            _mediator = mediator;
            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// Rebuilds the port list each time the combo box gets focus, so ports attached since the
        /// last visit appear. The previous choice is kept if that port still exists; otherwise, if
        /// the list grew, the last listed port is chosen. Example: old list [COM1, COM3] with COM3
        /// chosen, new list [COM1, COM4, COM5] gives COM5. If the list did not grow, Clear has left
        /// no item chosen.
        /// </summary>
        private void cmbPortNumbers_Enter(object sender, EventArgs e)
        {
            string cmbPortNumbersString = cmbPortNumbers.Text;
            int oldportcount = cmbPortNumbers.Items.Count;
            cmbPortNumbers.Items.Clear();
            string[] ports = SerialPort.GetPortNames();
            cmbPortNumbers.Items.AddRange( ports );
            if( ports.Contains( cmbPortNumbersString ) )
            {
                cmbPortNumbers.Text = cmbPortNumbersString;
            }
            else
            {
                if( cmbPortNumbers.Items.Count > oldportcount )
                {
                    cmbPortNumbers.Text = cmbPortNumbers.Items[ cmbPortNumbers.Items.Count - 1 ]
                        .ToString();
                }
            }
        }

        /// <summary>
        /// Scales the arrow resource to the picture box height, keeping its aspect ratio, then
        /// rotates it. Example: a 100x50 arrow in a box 129 high is drawn 258x129. Errors are only
        /// logged because this runs for every reading.
        /// </summary>
        private void DrawIndicator(double angle)
        {
            try
            {
                Image oldimage = pbArrow.Image;

                int height = pbArrow.Height;
                Image arrow = Resources.Arrow;
                int width = height * arrow.Width / arrow.Height;

                var bm = new Bitmap(width, height);
                using (var gr = Graphics.FromImage(bm))
                {
                    gr.DrawImage(arrow, 0, 0, width, height);
                }
                arrow.Dispose();
                pbArrow.Image = RotateImage.Rotate(
                    bm,
                    (float)angle);

                // The old image is disposed only after the new one is assigned, so the box never
                // shows a disposed image.
                if (oldimage != null)
                {
                    oldimage.Dispose();
                }
            }
            catch (Exception e)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("error in DrawIndicator(" + angle + ")", e);
                }
            }
        }

        private void OnTrackerUpdated(double angle, double strength)
        {
            // Runs on the UI thread, because the worker thread routes calls through
            // OnTrackerUpdatedWorkerThread.
            DrawIndicator(angle);
            _mediator.SetViewDirection(angle);
        }

        // Call this from the tracker's worker thread. If tracker uses WinForms timers,
        // then this isn't needed.
        private void OnTrackerUpdatedWorkerThread(double angle, double strength)
        {
            // BeginInvoke does not wait for the UI thread. The worker keeps reading even while the
            // UI thread is busy, for example inside Tracker.Stop's wait loop.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TrackerUpdatedDelegate(OnTrackerUpdated), angle, strength);
            }
            else
            {
                OnTrackerUpdated(angle, strength);
            }
        }

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            // Starting a tracker opens the port in the Tracker constructor, so open failures are
            // caught here. ArgumentException covers an empty port name or unparsable parity or
            // stop-bit settings.
            if (_tracker == null)
            {
                try
                {
                    _tracker = new Tracker(cmbPortNumbers.Text);
                }
                catch (Exception e1) when (e1 is UnauthorizedAccessException || e1 is System.IO.IOException)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("invalid port",e1);
                    }
                    MessageBox.Show("invalid port!");
                    return;
                }
                catch (System.ArgumentException e2)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("invalid arguments", e2);
                    }
                    MessageBox.Show("invalid arguments!");
                    return;
                }
                // Subscribing before Start ensures the first reading is not missed.
                _tracker.TrackerUpdated += new TrackerUpdatedDelegate(
                    OnTrackerUpdatedWorkerThread);
                _tracker.Start();
                cmbPortNumbers.Enabled = false;
                btnStartStop.BackgroundImage = Resources.stop;
            }
            else
            {
                // Stop blocks the UI thread until the worker ends or is aborted. After that the
                // arrow is cleared and the port list is unlocked.
                _tracker.Stop();
                _tracker = null;
                cmbPortNumbers.Enabled = true;
                if( pbArrow.Image!=null )
                {
                    pbArrow.Image.Dispose();
                    pbArrow.Image = null;
                }
                btnStartStop.BackgroundImage = Resources.play;
            }


        }

        #region IVisualizer implementation

        public void Close()
        {
            // Stops the tracker without resetting the button or arrow, since the visualizer is
            // being closed.
            if (_tracker != null)
            {
                _tracker.Stop();
                _tracker = null;
            }
        }

        public void Init()
        {
        }

        /// <summary>
        /// Any non-null display is accepted.
        /// </summary>
        public static bool Available(IPlayerControl display)
        {
            return display != null;
        }
        #endregion

        /// <summary>
        /// Layout: a bottom panel holds the port list, which fills it, and a square start/stop
        /// button on the right; the arrow box fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbPortNumbers = new System.Windows.Forms.ComboBox();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.pbArrow = new System.Windows.Forms.PictureBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbArrow)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmbPortNumbers);
            this.panel1.Controls.Add(this.btnStartStop);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 129);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(150, 21);
            this.panel1.TabIndex = 3;
            // 
            // cmbPortNumbers
            // 
            this.cmbPortNumbers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbPortNumbers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPortNumbers.FormattingEnabled = true;
            this.cmbPortNumbers.Location = new System.Drawing.Point(0, 0);
            this.cmbPortNumbers.Name = "cmbPortNumbers";
            this.cmbPortNumbers.Size = new System.Drawing.Size(129, 21);
            this.cmbPortNumbers.TabIndex = 1;
            this.cmbPortNumbers.Enter += new System.EventHandler(this.cmbPortNumbers_Enter);
            // 
            // btnStartStop
            // 
            this.btnStartStop.BackgroundImage = Resources.play;
            this.btnStartStop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnStartStop.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnStartStop.Location = new System.Drawing.Point(129, 0);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(21, 21);
            this.btnStartStop.TabIndex = 3;
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // pbArrow
            // 
            this.pbArrow.BackColor = System.Drawing.Color.White;
            this.pbArrow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pbArrow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pbArrow.Location = new System.Drawing.Point(0, 0);
            this.pbArrow.Name = "pbArrow";
            this.pbArrow.Size = new System.Drawing.Size(150, 129);
            this.pbArrow.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbArrow.TabIndex = 4;
            this.pbArrow.TabStop = false;
            // 
            // IRTrackerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbArrow);
            this.Controls.Add(this.panel1);
            this.Name = "IRTrackerControl";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbArrow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    public class IRTrackerModule : Ninject.Modules.NinjectModule
    {
        public override void Load()
        {
            // Lets the control be resolved either as an IVisualizer or as its concrete type.
            Bind<IVisualizer, IRTrackerControl>().To<IRTrackerControl>();
        }
    }
}
