using System.Windows.Forms;

namespace Core.Utils.HelperDialogs
{
    /// <summary>
    /// Asks for a folder: set the text, Invoke shows the dialog, InvokeDialog holds the choice.
    /// </summary>
    public class DirectoryDialog
    {
        public DirectoryDialog()
        {
            InvokeDialog = new FolderBrowserDialog();
        }

        public FolderBrowserDialog InvokeDialog { get; private set; }

        public void Description(string description)
        {
            InvokeDialog.Description = description;
        }

        public DialogResult Invoke()
        {
            return InvokeDialog.ShowDialog();
        }
    }
}
