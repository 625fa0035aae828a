using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// A small window that shows what is being searched for and how far the search is.
    /// </summary>
    public class SearchingDialog : Form
    {
        private readonly Label _label = new Label { Location = new Point(12, 12), Size = new Size(260, 20) };
        private readonly ProgressBar _progress = new ProgressBar { Location = new Point(12, 40), Size = new Size(260, 20) };

        public SearchingDialog()
        {
            Text = "Searching";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(284, 72);
            Controls.Add(_label);
            Controls.Add(_progress);
        }

        public void SetLabel(string text)
        {
            _label.Text = text;
        }

        /// <summary>
        /// Progress in percent (0 to 100).
        /// </summary>
        public void SetProgress(int percent)
        {
            _progress.Value = percent;
        }
    }
}
