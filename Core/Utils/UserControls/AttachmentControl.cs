/*
 * Keeps attached file paths as strings in a list box. SetAttachments fills it, skipping null or
 * empty entries, and GetAttachments reads it back in the order shown. Adding goes through an
 * open-file dialog whose start folder comes from CurrentRecordingPathRequested, and removing takes
 * every selected entry. Both paths end in OnAttachmentsChanged, so the owner can then read the new
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A list of attached files with buttons to add files (the dialog opens in the current
    /// recording's folder) and to remove the selected ones.
    /// </summary>
    public class AttachmentControl : UserControl
    {
        public delegate void AttachmentsChangedDelegate(object sender);

        /// <summary>
        /// MultiExtended allows Shift and Ctrl selection, so Remove can take several files at once.
        /// </summary>
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };

        public AttachmentControl()
        {
            Height = 100;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
            var add = new Button { Text = "Add", AutoSize = true };
            var remove = new Button { Text = "Remove", AutoSize = true };
            add.Click += (s, e) => AddFiles();
            remove.Click += (s, e) =>
            {
                // The selection is copied into a new list first, because removing items changes
                // SelectedItems while it is being enumerated.
                foreach (object item in _list.SelectedItems.Cast<object>().ToList())
                {
                    _list.Items.Remove(item);
                }
                // Raised even when nothing was selected and nothing was removed.
                OnAttachmentsChanged();
            };
            buttons.Controls.Add(add);
            buttons.Controls.Add(remove);
            Controls.Add(_list);
            Controls.Add(buttons);
        }

        /// <summary>Raised when the user adds or removes files.</summary>
        public event AttachmentsChangedDelegate AttachmentsChanged;

        /// <summary>Asked for the folder the add dialog opens in.</summary>
        public event ConfigurableGUIControl.CurrentRecordingPathRequestedDelegate CurrentRecordingPathRequested;

        public void SetAttachments(List<string> attachments)
        {
            _list.Items.Clear();
            foreach (string attachment in attachments.Where(a => !string.IsNullOrEmpty(a)))
            {
                _list.Items.Add(attachment);
            }
        }

        public List<string> GetAttachments()
        {
            return _list.Items.Cast<string>().ToList();
        }

        private void AddFiles()
        {
            using (var dialog = new OpenFileDialog { Multiselect = true })
            {
                // With no handler, or with a folder that is empty or does not exist, the dialog
                // opens in its default folder.
                string folder = CurrentRecordingPathRequested != null ? CurrentRecordingPathRequested() : null;
                if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }
                // Cancelling returns before OnAttachmentsChanged, so no change is reported.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // Appends every chosen path; a path that is already listed is added again.
                _list.Items.AddRange(dialog.FileNames);
            }
            OnAttachmentsChanged();
        }

        private void OnAttachmentsChanged()
        {
            if (AttachmentsChanged != null)
            {
                AttachmentsChanged(this);
            }
        }
    }
}
