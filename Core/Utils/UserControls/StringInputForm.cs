/*
 * Dialog that asks for a single name and refuses OK while the box is empty or whitespace. Succes
 * becomes true only through OK, so closing the window any other way leaves it false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Asks for a name; OK is refused while the name is empty, and Succes tells whether a name
    /// was given.
    /// </summary>
    public class StringInputForm : Form
    {
        private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };

        public StringInputForm(string title, string question, string defaultName)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 80);
            _name.Text = defaultName;

            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (s, e) =>
            {
                if (string.IsNullOrWhiteSpace(_name.Text))
                {
                    MessageBox.Show(this, "Please enter a name.", Text);
                    return;
                }
                // Succes is set before DialogResult, because setting DialogResult closes a modal
                // dialog.
                Succes = true;
                DialogResult = DialogResult.OK;
            };
            Controls.Add(_name);
            // Both controls dock to the top, and the one added later is docked first, so the
            // question label sits above the text box.
            Controls.Add(new Label { Text = question, Dock = DockStyle.Top });
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public bool Succes { get; private set; }

        public string LayerName
        {
            // Trimmed, so "  Roads " comes back as "Roads".
            get { return _name.Text.Trim(); }
        }
    }
}
