/*
 * Fills a checked list with the options, ticking those that also appear in selected. After the
 * dialog closes, the caller reads back the ticked entries.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Lets the user tick a subset of the given options; SelectedOptions holds the ticked ones.
    /// </summary>
    public class CheckboxListDialog : Form
    {
        private readonly CheckedListBox _options = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public CheckboxListDialog(List<string> options, List<string> selected, string title)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(280, 260);
            foreach (string option in options)
                _options.Items.Add(option, selected.Contains(option));

            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_options);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public IEnumerable<string> SelectedOptions
        {
            // Cast is deferred, so the checked items are read each time the result is enumerated,
            // in list order.
            get { return _options.CheckedItems.Cast<string>(); }
        }
    }
}
