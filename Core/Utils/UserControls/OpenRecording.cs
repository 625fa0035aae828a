using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Lets the user pick one recording from a list of recording folders. _Ok tells whether the
    /// choice was confirmed.
    /// </summary>
    public class OpenRecording : Form
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, Name = "recordings" };

        public bool _Ok;

        public OpenRecording()
        {
            Text = "Open recording";
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "Open", Dock = DockStyle.Bottom, Name = "openButton" };
            ok.Click += (s, e) =>
            {
                _Ok = _list.SelectedItem != null;
                Close();
            };
            _list.DoubleClick += (s, e) => ok.PerformClick();
            Controls.Add(_list);
            Controls.Add(ok);
        }

        public void AddDirToList(string path)
        {
            _list.Items.Add(path);
        }

        public string GetSelectedRecording()
        {
            return _list.SelectedItem as string;
        }
    }
}
