using System.Windows.Forms;
using ObneNex.Interfaces;

namespace BaseApplication
{
    /// <summary>
    /// Keeps the tool strips that the main window and its plug-ins show, for the form it belongs to.
    /// </summary>
    public class ToolBarManager
    {
        private readonly Form _form;
        private readonly IBaseApplicationForm _applicationForm;

        public ToolBarManager(Form form, IBaseApplicationForm applicationForm)
        {
            _form = form;
            _applicationForm = applicationForm;
        }
    }
}
