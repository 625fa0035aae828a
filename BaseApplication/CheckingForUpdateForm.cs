/*
 * A fixed, centred window with a marquee bar and a centred message and no control box, so the user
 * cannot close it; the code that shows it must close it. Marquee style animates without any Value
 * or Maximum.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BaseApplication
{
    /// <summary>
    /// Shown while the update check runs.
    /// </summary>
    public class CheckingForUpdateForm : Form
    {
        public CheckingForUpdateForm()
        {
            Text = "Checking for updates";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new Size(360, 80);
            Controls.Add(new ProgressBar { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee });
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Text = "Checking for updates..."
            });
        }
    }
}
