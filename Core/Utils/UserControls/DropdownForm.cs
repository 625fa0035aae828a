/*
 * Builds a fixed dialog with a label and a drop-down list. The caller sets DisplayMember and
 * DataSource, shows the dialog, and reads SelectedItem when the result is OK.
 */
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A small dialog that asks to pick one item from a list; SelectedItem holds the choice after
    /// OK.
    /// </summary>
    public class DropdownForm : Form
    {
        private readonly ComboBox _comboBox;

        public DropdownForm(string title, string label)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new System.Drawing.Size(300, 80);

            // DropDownList restricts the choice to the bound items and forbids typed text.
            _comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 100, Top = 12, Width = 188, Name = "comboBox" };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 132, Top = 45, Name = "okButton" };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 213, Top = 45 };
            Controls.Add(new Label { Text = label, Left = 12, Top = 15, AutoSize = true });
            Controls.Add(_comboBox);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string DisplayMember
        {
            get { return _comboBox.DisplayMember; }
            set { _comboBox.DisplayMember = value; }
        }

        /// <summary>
        /// Binding a non-empty list selects its first item, so OK without any change returns that
        /// item.
        /// </summary>
        public object DataSource
        {
            get { return _comboBox.DataSource; }
            set { _comboBox.DataSource = value; }
        }

        /// <summary>
        /// Read-only and taken straight from the combo box, so it is null when nothing is bound.
        /// </summary>
        public object SelectedItem
        {
            get { return _comboBox.SelectedItem; }
        }
    }
}
