using System.IO;
using System.Windows.Forms;
using Core.Utils.UserControls;

namespace Core.Utils.Types
{
    /// <summary>
    /// Edits a recording summary. Open reads a summary file into the fields and Save writes the
    /// fields to a file; FileName is the file last opened or saved, and RecordingSummaryConfig
    /// holds the fields after OK.
    /// </summary>
    public class FrmRecordingSummary : Form
    {
        private readonly RecordingSummary _summary = new RecordingSummary { Dock = DockStyle.Fill };

        public string FileName { get; private set; }

        public RecordingSummaryConfiguration RecordingSummaryConfig
        {
            get { return _summary.GetConfig(); }
            set { _summary.SetConfig(value); }
        }

        /// <summary>
        /// fileName is where the file dialogs start; it may be a folder, a file or null.
        /// </summary>
        public FrmRecordingSummary(RecordingSummaryConfiguration config, string fileName)
        {
            Text = "Recording summary";
            StartPosition = FormStartPosition.CenterParent;
            FileName = fileName;
            RecordingSummaryConfig = config;

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var open = new Button { Text = "Open..." };
            var save = new Button { Text = "Save..." };
            open.Click += (s, e) => ChooseFile(new OpenFileDialog(), f => _summary.ReadConfig(f));
            save.Click += (s, e) => ChooseFile(new SaveFileDialog(), f => _summary.SaveConfig(f));
            buttons.Controls.AddRange(new Control[] { cancel, ok, save, open });
            Controls.Add(_summary);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(_summary.Width, _summary.Height + 40);
        }

        private void ChooseFile(FileDialog dialog, System.Action<string> action)
        {
            using (dialog)
            {
                dialog.Filter = _summary.Filter;
                if (!string.IsNullOrEmpty(FileName))
                {
                    dialog.InitialDirectory = Directory.Exists(FileName) ? FileName : Path.GetDirectoryName(FileName);
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    action(dialog.FileName);
                    FileName = dialog.FileName;
                }
            }
        }
    }
}
