using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Shows the snapshot file of an attribute as a thumbnail with buttons to take a new one or
    /// delete it, and optionally the start number for automatic snapshot numbering.
    /// </summary>
    public class SnapshotControl : UserControl
    {
        private readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 30 };
        private readonly NumericUpDown _startNumber = new NumericUpDown { Width = 60, Maximum = int.MaxValue };

        public SnapshotControl()
        {
            Height = 100;
            var take = new Button { Text = "New", AutoSize = true };
            var delete = new Button { Text = "Delete", AutoSize = true };
            take.Click += (s, e) => Raise(TakeNewSnapShotClicked);
            delete.Click += (s, e) => Raise(DeleteSnapShotClicked);
            _picture.Click += (s, e) => Raise(SnapShotClicked);
            _startNumber.ValueChanged += (s, e) => Raise(SnapShotStartNumberChanged);
            _buttons.Controls.AddRange(new Control[] { take, delete, _startNumber });
            Controls.Add(_picture);
            Controls.Add(_buttons);
            ShowAutoNumberButton = false;
        }

        public event EventHandler SnapShotClicked;

        public event EventHandler DeleteSnapShotClicked;

        public event EventHandler TakeNewSnapShotClicked;

        public event EventHandler SnapShotStartNumberChanged;

        /// <summary>Whether the start number of automatic numbering can be set.</summary>
        public bool ShowAutoNumberButton
        {
            get { return _startNumber.Visible; }
            set { _startNumber.Visible = value; }
        }

        public int SnapShotStartNumber
        {
            get { return (int)_startNumber.Value; }
            set { _startNumber.Value = value; }
        }

        /// <summary>The file shown; null when there is none.</summary>
        public string SnapShot { get; private set; }

        /// <summary>Shows the image file; a missing file or null shows nothing.</summary>
        public void SetSnapShot(string path)
        {
            SnapShot = path;
            Image old = _picture.Image;
            _picture.Image = null;
            if (old != null)
            {
                old.Dispose();
            }
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                using (var image = Image.FromFile(path))
                {
                    _picture.Image = new Bitmap(image);
                }
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
