/*
 * Lets the user pick a point icon from the Icons folder under the program's base directory,
 * together with a scale. SelectedIcon starts as the icon passed in and follows every icon clicked
 * in the panel. Callers should read it only after OK, because Cancel does not restore the original
 * value.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Core.Utils.UserControls;

namespace Core.Visualizers.LayerManager
{
    /// <summary>
    /// Picks the icon that a layer draws for its point features, from the Icons folder beside
    /// the program, and its scale. "No icon" confirms with SelectedIcon null.
    /// </summary>
    public class IconSelectForm : Form
    {
        private readonly IconPanel _icons = new IconPanel { Dock = DockStyle.Fill, Name = "icons" };
        private readonly NumericUpDown _scale = new NumericUpDown { Minimum = 0.1M, Maximum = 10, DecimalPlaces = 1, Increment = 0.1M, Name = "scale" };

        public string SelectedIcon { get; private set; }

        public double SelectedScale
        {
            get { return (double)_scale.Value; }
        }

        public IconSelectForm(double size, string url)
        {
            Text = "Layer icon";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(320, 300);
            // NumericUpDown throws when Value lies outside Minimum and Maximum, so the size is
            // clamped first: 25 becomes 10 and 0 becomes 0.1.
            _scale.Value = Math.Max(_scale.Minimum, Math.Min(_scale.Maximum, (decimal)size));
            SelectedIcon = url;
            _icons.IconSelected += (s, file) => SelectedIcon = file;
            _icons.GetIcons(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons"), url);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var none = new Button { Text = "No icon", DialogResult = DialogResult.OK };
            // The click handler runs before the modal dialog closes, so the caller sees OK
            // together with a null icon.
            none.Click += (s, e) => SelectedIcon = null;
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            buttons.Controls.AddRange(new Control[] { new Label { Text = "Scale", AutoSize = true }, _scale, ok, none, cancel });
            Controls.Add(_icons);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
