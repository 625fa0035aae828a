/*
 * Builds a message box that closes itself after a timeout. It shows a small modal form with one
 * button per result of the chosen button set, and a timer that closes the form if no button was
 * pressed in time.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
    /// <summary>
    /// A message box that answers by itself when the user leaves it alone for a while.
    /// </summary>
    public static class MessageBoxEx
    {
        /// <summary>
        /// Shows the question with the given buttons; after <paramref name="timeout"/> milliseconds
        /// without an answer it closes and returns DialogResult.None.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, int timeout)
        {
            using (var form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(380, 110) })
            using (var timer = new Timer { Interval = timeout })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
                // Each button shows the enum name of its result, such as "Yes", and closes the
                // form with that result.
                foreach (DialogResult result in Results(buttons))
                    panel.Controls.Add(new Button { Text = result.ToString(), DialogResult = result });
                form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(8) });
                form.Controls.Add(panel);

                bool timedOut = false;
                timer.Tick += (s, e) =>
                {
                    // Stopped first so that a slow close cannot bring a second tick.
                    timer.Stop();
                    timedOut = true;
                    form.Close();
                };
                timer.Start();
                DialogResult answer = form.ShowDialog();
                // A form closed by the timer, or by its close box, returns Cancel from ShowDialog,
                // so the flag is what tells a timeout apart and turns it into None.
                return timedOut ? DialogResult.None : answer;
            }
        }

        /// <summary>
        /// The panel flows right to left, so each array lists the buttons from right to left: for
        /// OKCancel, Cancel sits rightmost with OK to its left. Any other value falls back to a
        /// single OK button.
        /// </summary>
        private static DialogResult[] Results(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: return new[] { DialogResult.Cancel, DialogResult.OK };
                case MessageBoxButtons.YesNo: return new[] { DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.YesNoCancel: return new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes };
                case MessageBoxButtons.RetryCancel: return new[] { DialogResult.Cancel, DialogResult.Retry };
                case MessageBoxButtons.AbortRetryIgnore: return new[] { DialogResult.Ignore, DialogResult.Retry, DialogResult.Abort };
                default: return new[] { DialogResult.OK };
            }
        }
    }
}
