using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Lets the user choose one of a set of objects from a list, drawn by DrawItems when set.
    /// </summary>
    public class SelectionDialog : Form
    {
        private readonly ComboBox _options = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public SelectionDialog()
        {
            Text = "Select";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 70);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_options);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        /// <summary>Draws the items of the list; without it they show as text.</summary>
        public DrawItemEventHandler DrawItems
        {
            set
            {
                _options.DrawMode = DrawMode.OwnerDrawFixed;
                _options.DrawItem += value;
            }
        }

        public void AddOptions(System.Collections.IEnumerable options)
        {
            foreach (object option in options)
                _options.Items.Add(option);
            if (_options.Items.Count > 0)
                _options.SelectedIndex = 0;
        }

        /// <summary>The chosen object as T; the default of T when none is chosen.</summary>
        public T Selected<T>()
        {
            return _options.SelectedItem is T ? (T)_options.SelectedItem : default(T);
        }
    }
}
