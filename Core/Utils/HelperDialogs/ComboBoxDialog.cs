/*
 * Wraps a form built in code instead of deriving from Form. The caller sets data, title, label and
 * size, calls Invoke to show it modally, and then reads Result. The combo box holds the
 * dictionary's keys as objects, and Result casts the selected one back to TKey to look up its
 * value.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Core.Utils.HelperDialogs
{
    /// <summary>
    /// Lets the user pick one entry of a dictionary by its key; Result gives the value of the
    /// chosen key, or the default value when the dialog was cancelled.
    /// </summary>
    public class ComboBoxDialog<TKey, TValue>
    {
        private readonly Form _form = new Form { FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false };
        private readonly Label _label = new Label { Dock = DockStyle.Top };
        private readonly ComboBox _comboBox = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly Button _ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
        /// <summary>
        /// Starts empty, so Result can run before DataSource has been called.
        /// </summary>
        private IDictionary<TKey, TValue> _data = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Stays Cancel until Invoke runs, so Result gives default(TValue) if the dialog was never
        /// shown.
        /// </summary>
        private DialogResult _result = DialogResult.Cancel;

        public ComboBoxDialog()
        {
            _form.Controls.Add(_comboBox);
            _form.Controls.Add(_label);
            _form.Controls.Add(_ok);
            _form.AcceptButton = _ok;
        }

        public void DataSource(IDictionary<TKey, TValue> data)
        {
            _data = data;
            _comboBox.Items.Clear();
            // Keys are boxed because ComboBox.Items holds objects, and they appear in the
            // dictionary's enumeration order.
            _comboBox.Items.AddRange(data.Keys.Cast<object>().ToArray());
            if (_comboBox.Items.Count > 0)
            {
                // Preselects the first key, so OK without touching the list still yields a value.
                // An empty dictionary leaves nothing selected.
                _comboBox.SelectedIndex = 0;
            }
        }

        public void Title(string title)
        {
            _form.Text = title;
        }

        public void Label(string label)
        {
            _label.Text = label;
        }

        public void Size(Size size)
        {
            _form.ClientSize = size;
        }

        public DialogResult Invoke()
        {
            _result = _form.ShowDialog();
            return _result;
        }

        public TValue Result()
        {
            TValue value;
            // Needs OK, a selection, and the key still present in the dictionary. Otherwise the
            // default is returned; for example, cancelling over a dictionary of int values gives
            // 0.
            if (_result == DialogResult.OK && _comboBox.SelectedItem != null && _data.TryGetValue((TKey)_comboBox.SelectedItem, out value))
            {
                return value;
            }
            return default(TValue);
        }
    }
}
