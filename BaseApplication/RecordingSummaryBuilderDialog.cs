/*
 * A window around a RecordingSummary control, whose Open and Save buttons pass the chosen path to
 * the control's ReadConfig and SaveConfig. Both file dialogs use the control's own filter.
 * Cancelling either one leaves the summary as it is.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core.Utils.UserControls;

namespace BaseApplication
{
    /// <summary>
    /// Fills in a recording summary and saves it as a summary file (.info) or opens one to edit.
    /// </summary>
    public class RecordingSummaryBuilderDialog : Form
    {
        private readonly RecordingSummary _summary = new RecordingSummary { Dock = DockStyle.Fill };

        public RecordingSummaryBuilderDialog()
        {
            Text = "Summary Builder";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 360);

            // Right-to-left flow puts the first added button, Close, at the far right, then Save,
            // then Open.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            // Its Cancel result closes the modal dialog when clicked, and CancelButton below also
            // maps Esc to it.
            var close = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            var save = new Button { Text = "Save..." };
            var open = new Button { Text = "Open..." };
            save.Click += SaveClick;
            open.Click += OpenClick;
            buttons.Controls.AddRange(new Control[] { close, save, open });
            // The fill control is added before the bottom-docked panel, so the panel is docked
            // first and the summary takes the space left over.
            Controls.Add(_summary);
            Controls.Add(buttons);
            CancelButton = close;
        }

        private void OpenClick(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = _summary.Filter })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _summary.ReadConfig(dialog.FileName);
            }
        }

        private void SaveClick(object sender, EventArgs e)
        {
            // DefaultExt supplies the summary extension when the user types a name without one.
            using (var dialog = new SaveFileDialog { Filter = _summary.Filter, DefaultExt = RecordingSummary.FileExtension })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _summary.SaveConfig(dialog.FileName);
            }
        }
    }
}
