/*
 * A fixed start-up window with no control box and no taskbar entry. It shows a large title,
 * version and licence lines, and a progress line that start-up code feeds through three setters.
 * Each setter calls Refresh, which repaints at once, so the text appears even while the UI thread
 * is busy and not handling paint messages.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BaseApplication
{
    /// <summary>
    /// The start-up window: shows the program name, its version and licence holder, and the step
    /// that start-up is at.
    /// </summary>
    public class Splash : Form
    {
        private readonly Label _version = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label _license = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Label _progress = new Label { Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

        public Splash()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 160);
            Text = "ObneNex";

            // Top-docked controls stack from the last one added, so the title ends up topmost,
            // then the version line, then the licence line; the progress line sits at the bottom.
            Controls.Add(_progress);
            Controls.Add(_license);
            Controls.Add(_version);
            Controls.Add(new Label { Text = "ObneNex", Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 20F, FontStyle.Bold) });
            // Stays until SetLicense replaces it.
            _license.Text = "No license";
        }

        /// <summary>Shows the step that start-up is at and redraws at once.</summary>
        public void ProgressChanged(string message)
        {
            _progress.Text = message;
            Refresh();
        }

        public void SetVersion(string version)
        {
            _version.Text = "Version " + version;
            Refresh();
        }

        public void SetLicense(string name)
        {
            _license.Text = "Licensed to " + name;
            Refresh();
        }
    }
}
