using System.Windows.Forms;

namespace Core.Utils.HelperDialogs
{
    /// <summary>
    /// Asks for a file to write: set title and filter, Invoke shows the dialog, InvokeDialog holds
    /// the chosen file name.
    /// </summary>
    public class SaveFileDialog
    {
        public SaveFileDialog()
        {
            InvokeDialog = new System.Windows.Forms.SaveFileDialog();
        }

        public System.Windows.Forms.SaveFileDialog InvokeDialog { get; private set; }

        public void Title(string title)
        {
            InvokeDialog.Title = title;
        }

        public void Filter(string filter)
        {
            InvokeDialog.Filter = filter;
        }

        public DialogResult Invoke()
        {
            return InvokeDialog.ShowDialog();
        }
    }
}
