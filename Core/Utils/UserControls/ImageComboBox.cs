using System;
using System.Windows.Forms;
using System.Drawing;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Pairs text with an index into the combo box's ImageList; -1 means no picture.
    /// </summary>
    public class ImageComboBoxItem
    {
        //Declare private, class wide fields
        private string _Text;
        private int _ImageIndex;

        //Get, Set for public property Text
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        //Get, Set for public property ImageIndex
        public int ImageIndex
        {
            get { return _ImageIndex; }
            set { _ImageIndex = value; }
        }

        //Default constructor
        public ImageComboBoxItem() : this("") { }
        //Constructor that takes the item's text as a parameter
        public ImageComboBoxItem(string text) : this(text, -1) { }
        //Constructor that takes the item's text and image index as parameters
        public ImageComboBoxItem(string text, int imageIndex)
        {
            _Text = text;
            _ImageIndex = imageIndex;
        }

        //Override the ToString() method - return the Text property
        public override string ToString()
        {
            return _Text;
        }
    }

    public class ImageComboBox : ComboBox
    {
        /// <summary>
        /// Declare private instance of an ImageList
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// Public property to get or set the image list
        /// </summary>
        public ImageList ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        public ImageComboBox()
            : base()
        {
            // Owner drawing makes Windows Forms call OnDrawItem for every entry at a fixed height.
            DrawMode = DrawMode.OwnerDrawFixed;
        }
        protected override void OnDrawItem(DrawItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();
            ImageComboBoxItem item;
            Rectangle bounds = ea.Bounds;
            try
            {
                // A null ImageList or an entry that is not an ImageComboBoxItem throws here; the
                // catch then draws plain text.
                Size imgSize = imageList.ImageSize;
                item = (ImageComboBoxItem)Items[ea.Index];
                if (item.ImageIndex != -1)
                {
                    imageList.Draw(ea.Graphics, bounds.Left, bounds.Top, item.ImageIndex);
                    // Text starts one image width to the right, e.g. 16 pixels for 16x16 images,
                    // so it clears the picture.
                    ea.Graphics.DrawString(item.Text, ea.Font, new SolidBrush(ea.ForeColor),
                          bounds.Left + imgSize.Width, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(item.Text, ea.Font,
                        new SolidBrush(ea.ForeColor),
                          bounds.Left, bounds.Top);
                }
            }
            catch
            {
                // Index is -1 when no entry is being drawn, so Items cannot be indexed and the
                // control's Text is used.
                if (ea.Index != -1) // otherwise designer error
                    ea.Graphics.DrawString(this.Items[ea.Index].ToString(), ea.Font,
                        new SolidBrush(ea.ForeColor),
                          bounds.Left, bounds.Top);
                else
                    ea.Graphics.DrawString(this.Text, ea.Font,
                        new SolidBrush(ea.ForeColor),
                          bounds.Left, bounds.Top);
            }
            base.OnDrawItem(ea);
        }
    }
}
