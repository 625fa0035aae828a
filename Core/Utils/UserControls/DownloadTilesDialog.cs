/*
 * Lets the user choose a zoom range, then runs the downloader's DownloadTo on a background thread
 * so the window stays responsive. Progress updates and the end of the run come back through OnUi,
 * which moves the work onto the UI thread and drops it once the form is disposed. The Download
 * button stays disabled while a run is in progress.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ObneNex.Interfaces;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Downloads the map tiles of a zoom range into a folder with the given downloader, showing
    /// its progress; Cancel stops it.
    /// </summary>
    public class DownloadTilesDialog : Form
    {
        private readonly ITileDownloader _downloader;
        private readonly string _path;
        /// <summary>
        /// Zoom levels range from 0 to 21, with the range defaulting to 10..17.
        /// </summary>
        private readonly NumericUpDown _minZoom = new NumericUpDown { Minimum = 0, Maximum = 21, Value = 10, Width = 50 };
        private readonly NumericUpDown _maxZoom = new NumericUpDown { Minimum = 0, Maximum = 21, Value = 17, Width = 50 };
        private readonly ProgressBar _progress = new ProgressBar { Dock = DockStyle.Bottom, Maximum = 100 };
        private readonly Button _start = new Button { Text = "Download" };

        public DownloadTilesDialog(ITileDownloader downloader, string path)
        {
            _downloader = downloader;
            _path = path;
            Text = "Download map tiles (" + downloader.MapTypeName + ")";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 70);

            var row = new FlowLayoutPanel { Dock = DockStyle.Fill };
            var cancel = new Button { Text = "Cancel" };
            row.Controls.AddRange(new Control[] { new Label { Text = "Zoom", AutoSize = true }, _minZoom, _maxZoom, _start, cancel });
            Controls.Add(row);
            Controls.Add(_progress);

            _start.Click += StartClick;
            cancel.Click += (s, e) => { _downloader.Cancel(); Close(); };
            // PercentageComplete is clamped to 0..100 because ProgressBar throws for values
            // outside its range; for example, 104.2 truncates to 104 and then becomes 100.
            _downloader.TotalProgress += (s, e) => OnUi(() => _progress.Value = System.Math.Max(0, System.Math.Min(100, (int)e.PercentageComplete)));
        }

        private void StartClick(object sender, EventArgs e)
        {
            // An equal minimum and maximum passes this check and downloads a single zoom level.
            if (_minZoom.Value > _maxZoom.Value)
            {
                MessageBox.Show(this, "The lowest zoom level must not exceed the highest.", Text);
                return;
            }
            _start.Enabled = false;
            // Initialize runs on the UI thread with the chosen range, before the worker thread
            // starts.
            _downloader.Initialize((int)_minZoom.Value, (int)_maxZoom.Value);
            // As a background thread, the download does not keep the process alive if the
            // application exits during a run.
            new Thread(() =>
            {
                try
                {
                    _downloader.DownloadTo(_path);
                }
                catch (Exception ex)
                {
                    // Errors are shown in a message box, and the Download button is re-enabled
                    // either way.
                    OnUi(() => MessageBox.Show(this, ex.Message, Text));
                }
                OnUi(() => _start.Enabled = true);
            }) { IsBackground = true }.Start();
        }

        private void OnUi(Action action)
        {
            if (IsDisposed)
                return;
            // BeginInvoke queues the action, so the download thread does not wait for the UI.
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }
    }
}
