using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace BaseApplication
{
    /// <summary>
    /// Asks for the address of a storage server to stream from; OK is refused while the text is
    /// no IP address.
    /// </summary>
    public class OpenStreamDialog : Form
    {
        private readonly TextBox _address = new TextBox { Dock = DockStyle.Top, Text = "127.0.0.1" };

        public OpenStreamDialog()
        {
            Text = "Open stream";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(300, 80);

            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += OkClick;
            Controls.Add(_address);
            Controls.Add(new Label { Text = "Stream server address:", Dock = DockStyle.Top });
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>The address entered; set once OK was accepted.</summary>
        public IPAddress Address { get; private set; }

        private void OkClick(object sender, EventArgs e)
        {
            IPAddress address;
            if (!IPAddress.TryParse(_address.Text.Trim(), out address))
            {
                MessageBox.Show(this, "Please enter a valid IP address.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Address = address;
            DialogResult = DialogResult.OK;
        }
    }
}
