/*
 * Shows a picture that marks itself selected when clicked and draws a 3-pixel red border while
 * selected. Clicking only sets Selected to true, so clearing it is up to code that sets the
 * property, for example in a SelectedChanged handler. An image handed over through OwnImage is
 * owned, and Dispose and the finalizer release it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Visualizers.NClickMeasurement
{
    internal class SelectablePictureBox : PictureBox
    {
        private bool _selected;
        private bool _imageOwned;

        public event EventHandler SelectedChanged;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Only a real change raises SelectedChanged and repaints, so assigning the current
                // value again does nothing.
                if (value != _selected)
                {
                    _selected = value;
                    if (SelectedChanged != null)
                        SelectedChanged(this, EventArgs.Empty);
                    this.Refresh();
                }
            }
        }

        ~SelectablePictureBox()
        {
            if (_imageOwned && this.Image != null)
            {
                this.Image.Dispose();
                this.Image = null;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Selected)
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, Color.Red, 3, ButtonBorderStyle.Solid, Color.Red, 3, ButtonBorderStyle.Solid, Color.Red, 3, ButtonBorderStyle.Solid, Color.Red, 3, ButtonBorderStyle.Solid);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the event drops this control's references to its subscribers before the
                // owned image is released.
                this.SelectedChanged = null;

                if (_imageOwned && this.Image != null)
                {
                    this.Image.Dispose();
                    this.Image = null;
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Selected = true;
        }

        internal void OwnImage(Image image)
        {
            // Only a previously owned image is disposed; one assigned straight through Image stays
            // with whoever supplied it.
            if (this.Image != null && _imageOwned)
            {
                this.Image.Dispose();
                this.Image = null;
            }

            _imageOwned = true;
            try
            {
                this.Image = image;
            }
            catch (ArgumentException)
            {
                // maybe invalid image (e.g., zero sized). deal with it...
            }
        }
    }
}
