using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// Asks the user for the number of the frame to go to.
    /// </summary>
    public static class GotoFrame
    {
        /// <summary>
        /// Shows the question; true with the number entered when the user confirms, false when the
        /// dialog is cancelled.
        /// </summary>
        public static bool GotoFrameNr(out int frameNr)
        {
            using (var form = new Form { Text = "Go to frame", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ClientSize = new Size(220, 60) })
            {
                var number = new NumericUpDown { Dock = DockStyle.Top, Minimum = 0, Maximum = int.MaxValue };
                var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                form.Controls.Add(number);
                form.Controls.Add(ok);
                form.AcceptButton = ok;

                bool confirmed = form.ShowDialog() == DialogResult.OK;
                frameNr = (int)number.Value;
                return confirmed;
            }
        }
    }
}
