using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telviren.Licensing.UI
{
    /// <summary>
    /// Shows a licence message with this computer's machine key below it. Choosing a licence file
    /// copies it to the licence folder, sets NewLicenseFilePath and closes with Retry; Close
    /// closes with Cancel.
    /// </summary>
    public class LicenseForm : Form
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(LicenseForm));

        private readonly TextBox _machineKey = new TextBox { Dock = DockStyle.Bottom, ReadOnly = true };

        public LicenseForm(string message)
        {
            Text = "License";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(460, 240);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            var select = new Button { Text = "Select license file...", AutoSize = true };
            select.Click += SelectLicenseFile;
            buttons.Controls.Add(close);
            buttons.Controls.Add(select);

            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, Padding = new Padding(8) });
            Controls.Add(new Label { Text = "Machine key:", Dock = DockStyle.Bottom, Height = 18 });
            Controls.Add(_machineKey);
            Controls.Add(buttons);
            CancelButton = close;

            try
            {
                _machineKey.Text = BitConverter.ToString(LicenseReader.MachineKey);
            }
            catch (Exception ex)
            {
                // A computer without a network adapter has no machine key to show.
                if (log.IsWarnEnabled) log.Warn("No machine key", ex);
            }
        }

        /// <summary>
        /// The licence file chosen by the user, as copied into the licence folder; null when none
        /// was chosen.
        /// </summary>
        public string NewLicenseFilePath { get; private set; }

        private void SelectLicenseFile(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "License files (*.json;*.lic)|*.json;*.lic|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                NewLicenseFilePath = LicenseReader.CopyLicenseFile(dialog.FileName);
                DialogResult = DialogResult.Retry;
            }
        }
    }
}
