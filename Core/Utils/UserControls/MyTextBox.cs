/*
 * A text box that shows its own tool window listing the stored suggestions that start with the
 * current text. SetItems stores a sorted copy of the values. Each text change filters that copy,
 * then ShowOrHideForm creates the popup on the first match, refills its list, or closes it when
 * nothing matches. Double-clicking an entry copies it into the text, and Escape in either the box
 * or the list closes the popup. The popup sits 40 pixels below the sum of the form's and the box's
 * locations and follows the form when it moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Core.Utils.UserControls
{
    public class MyTextBox : TextBox
    {
        private Form _autoSuggestForm;
        private ListBox _dropList;
        /// <summary>
        /// Sorted source list. It stays empty until SetItems is called, so no popup appears before
        /// then.
        /// </summary>
        List<string> _autocompleteValues = new List<string>();
        List<string> _valuesToDisplay = new List<string>();

        public MyTextBox()
            : base()
        {
            this.TextChanged += new EventHandler(MyTextBox_TextChanged);
            this.KeyUp += new KeyEventHandler(MyTextBox_KeyUp);
            this.ControlAdded += new ControlEventHandler(MyTextBox_ControlAdded);
        }

        void MyTextBox_ControlAdded(object sender, ControlEventArgs e)
        {
            // FindForm returns null while the box is not yet on a form, so no handler is attached
            // then.
            Form parent = this.FindForm();
            if (parent != null)
                parent.LocationChanged += new EventHandler(parentForm_LocationChanged);
        }

        void parentForm_LocationChanged(object sender, EventArgs e)
        {
            Form parent = this.FindForm();
            // Moving the form when no popup is open does nothing.
            if (_autoSuggestForm != null)
            {
                _autoSuggestForm.Location = new Point(parent.Location.X + this.Location.X, parent.Location.Y + this.Location.Y + 40);
            }
        }

        void MyTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseAutoSuggestForm();
            }
        }

        private void CreateAutoSuggestForm()
        {
            Form parent = this.FindForm();
            // Removing the handler first keeps repeated popup creation from attaching a second
            // copy, because delegates to the same method and target compare equal.
            parent.LocationChanged -= new EventHandler(parentForm_LocationChanged);
            parent.LocationChanged += new EventHandler(parentForm_LocationChanged);
            _dropList = new ListBox();
            _dropList.Height = 130;
            _dropList.Width = 350;
            _dropList.MouseDoubleClick += new MouseEventHandler(_dropList_MouseDoubleClick);
            _dropList.KeyUp += new KeyEventHandler(_dropList_KeyUp);
            _autoSuggestForm = new Form();
            _autoSuggestForm.Controls.Add(_dropList);
            _autoSuggestForm.ShowInTaskbar = false;
            _autoSuggestForm.AutoSize = true;
            _autoSuggestForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _autoSuggestForm.FormClosed += new FormClosedEventHandler(_dropListForm_FormClosed);
            _autoSuggestForm.StartPosition = FormStartPosition.Manual;
            _autoSuggestForm.Location = new Point(parent.Location.X + this.Location.X, parent.Location.Y + this.Location.Y + 40);
            _autoSuggestForm.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            _autoSuggestForm.ControlBox = false;
        }

        void _dropList_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                CloseAutoSuggestForm();
            }
        }

        void _dropList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Text = _dropList.SelectedItem as string;
            // Setting Text raises TextChanged, which refills the still-open popup with the chosen
            // value. Closing it afterwards is what actually hides the popup.
            CloseAutoSuggestForm();
        }

        public void CloseAutoSuggestForm()
        {
            if (_autoSuggestForm != null)
            {
                _autoSuggestForm.Close();
            }
            // Cleared here as well as in FormClosed, so the next match always builds a fresh
            // popup.
            _autoSuggestForm = null;
        }

        void _dropListForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Also covers the popup being closed some other way than CloseAutoSuggestForm.
            _autoSuggestForm = null;
        }

        void MyTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateListBox();
        }

        private void UpdateListBox()
        {
            // With no stored values, the method returns without closing an existing popup.
            if (_autocompleteValues == null || _autocompleteValues.Count == 0)
                return;

            // This is a case-sensitive prefix match. For example, with values "abc", "abd" and "b"
            // and the text "ab", two entries are shown. Empty text matches every value.
            _valuesToDisplay = _autocompleteValues.FindAll(ac => ac.StartsWith(Text));
            ShowOrHideForm();
        }

        private void ShowOrHideForm()
        {
            bool showForm = (_valuesToDisplay.Count > 0);
            if (showForm)
            {
                if (_autoSuggestForm == null)
                {
                    CreateAutoSuggestForm();
                    // Showing the popup with the form as owner keeps it above that form. Focus
                    // then returns input to the text box so typing continues.
                    _autoSuggestForm.Show(this.FindForm());
                    Focus();
                }
                // The list is cleared first so that entries from the previous filter do not
                // remain.
                _dropList.Items.Clear();
                foreach (string s in _valuesToDisplay)
                {
                    _dropList.Items.Add(s);
                }
            }
            else
            {
                CloseAutoSuggestForm();
            }
        }

        public void SetItems(List<string> values)
        {
            // The sort produces a new list, so later changes to the caller's list have no effect.
            // Passing null throws.
            _autocompleteValues = values.OrderBy(v => v).ToList();
        }
    }
}
