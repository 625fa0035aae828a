using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// A camera thumbnail with its name and a check box that selects the camera; clicking the
    /// thumbnail makes the camera the form's current item.
    /// </summary>
    public class SelectCamWindowItem : UserControl
    {
        public CheckBox cbCameraSelected;
        private readonly Label _name;

        public SelectCamWindowItem(string camName, string bmpPath, CameraConfigurationForm form)
        {
            var picture = new PictureBox { Location = new Point(0, 0), Size = new Size(120, 90), SizeMode = PictureBoxSizeMode.Zoom };
            // A copy, so the thumbnail file is not kept locked.
            using (var image = Image.FromFile(bmpPath))
                picture.Image = new Bitmap(image);
            picture.Click += (s, e) => form.ItemClick(bmpPath);
            cbCameraSelected = new CheckBox { Location = new Point(0, 92), AutoSize = true };
            _name = new Label { Location = new Point(20, 94), AutoSize = true, Text = camName };
            Size = new Size(120, 112);
            Controls.Add(picture);
            Controls.Add(cbCameraSelected);
            Controls.Add(_name);
        }

        public bool CamChecked
        {
            get { return cbCameraSelected.Checked; }
            set { cbCameraSelected.Checked = value; }
        }

        public string CamName
        {
            get { return _name.Text; }
            set { _name.Text = value; }
        }
    }
}
