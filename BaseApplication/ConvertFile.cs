/*
 * A small dialog that takes a recording path, typed or picked through the browse button. It then
 * asks the controller to open that recording and to generate its frames database. The controller
 * passed in holds the open recording between the two calls. On success the dialog returns OK,
 * which closes it when shown modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Controllers.AlsaLia;

namespace BaseApplication
{
    /// <summary>
    /// Converts a recording into a frames database: the chosen recording is opened and its frames
    /// are written to the database beside it.
    /// </summary>
    public class ConvertFile : Form
    {
        private readonly AlsaLia _controller;
        private readonly TextBox _file = new TextBox { Dock = DockStyle.Top };

        public ConvertFile(AlsaLia controller)
        {
            _controller = controller;
            Text = "Convert file";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 90);

            var browse = new Button { Text = "Browse...", Dock = DockStyle.Top };
            var convert = new Button { Text = "Convert", Dock = DockStyle.Bottom };
            // When the picker returns false the path already in the box stays as it was.
            browse.Click += (s, e) =>
            {
                string filename;
                if (Core.Utils.GenericFunctions.OpenTelvirenFile(out filename))
                    _file.Text = filename;
            };
            convert.Click += ConvertClick;
            Controls.Add(browse);
            Controls.Add(_file);
            Controls.Add(convert);
        }

        private void ConvertClick(object sender, EventArgs e)
        {
            // Only an empty box is refused here; any other text goes to OpenFile as it is.
            if (string.IsNullOrEmpty(_file.Text))
            {
                MessageBox.Show(this, "Please choose a recording first.", Text);
                return;
            }
            // OpenFile must come first because GenerateFramesDatabase takes no path and works on
            // what the controller has open; on failure nothing is generated and the dialog stays
            // open.
            if (!_controller.OpenFile(_file.Text))
            {
                MessageBox.Show(this, "The recording could not be opened.", Text);
                return;
            }
            _controller.GenerateFramesDatabase();
            DialogResult = DialogResult.OK;
        }
    }
}
