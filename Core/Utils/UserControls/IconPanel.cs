using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A scrolling panel with a button for every image file of a folder; clicking one selects
    /// that icon and raises IconSelected with the file's full path.
    /// </summary>
    public class IconPanel : FlowLayoutPanel
    {
        public delegate void IconSelectDelegate(object sender, string iconFile);

        public event IconSelectDelegate IconSelected;

        private static readonly string[] Extensions = { ".png", ".ico", ".bmp", ".gif", ".jpg" };

        public IconPanel()
        {
            AutoScroll = true;
        }

        /// <summary>
        /// The full path of the selected icon, or null when none is selected.
        /// </summary>
        public string SelectedIcon { get; private set; }

        /// <summary>
        /// Shows the image files of the folder in name order and selects the one named
        /// selectedIcon (a full path or a file name), if any. A missing folder shows no icons.
        /// </summary>
        public void GetIcons(string directory, string selectedIcon)
        {
            Controls.Clear();
            SelectedIcon = null;
            if (!Directory.Exists(directory))
                return;

            foreach (var file in Directory.GetFiles(directory).Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f))
            {
                var button = new Button { Width = 40, Height = 40, Tag = file, Name = Path.GetFileName(file) };
                try
                {
                    using (var image = System.Drawing.Image.FromFile(file))
                    {
                        button.Image = new System.Drawing.Bitmap(image, 32, 32);
                    }
                }
                catch (Exception)
                {
                    button.Text = Path.GetFileNameWithoutExtension(file);
                }
                button.Click += (s, e) => Select((string)((Button)s).Tag);
                Controls.Add(button);
            }

            if (!string.IsNullOrEmpty(selectedIcon))
            {
                var match = Controls.OfType<Button>().Select(b => (string)b.Tag)
                    .FirstOrDefault(f => f == selectedIcon || Path.GetFileName(f) == Path.GetFileName(selectedIcon));
                if (match != null)
                    Select(match);
            }
        }

        private void Select(string file)
        {
            SelectedIcon = file;
            foreach (Button button in Controls.OfType<Button>())
            {
                button.FlatStyle = (string)button.Tag == file ? FlatStyle.Flat : FlatStyle.Standard;
            }
            if (IconSelected != null)
                IconSelected(this, file);
        }
    }
}
