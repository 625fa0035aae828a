/*
 * Collects recording folders in a list that holds no duplicates. On save it writes them as a KML
 * project through the static Build, which other code can also call directly. Build reads each
 * folder's saved frames data set and turns its Location rows, in row order, into one line string.
 * It returns the folders it dropped, and the dialog shows that list to the user.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Core.Models;
using Core.Utils.ZenneVik;

namespace BaseApplication
{
    /// <summary>
    /// Builds a Telviren project: a KML file with one placemark per recording, the recording's
    /// travel path as a line and its folder as the "Directory" data that the project tool opens.
    /// Folders whose frames data set can't be read are left out and named to the user.
    /// </summary>
    public class TelvirenProjectBuilderDialog : Form
    {
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";

        private readonly ListBox _recordings = new ListBox { Dock = DockStyle.Fill };

        public TelvirenProjectBuilderDialog()
        {
            Text = "Telviren Project";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 260);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            var save = new Button { Text = "Save project..." , AutoSize = true };
            var add = new Button { Text = "Add recording..." , AutoSize = true };
            add.Click += AddClick;
            save.Click += SaveClick;
            buttons.Controls.AddRange(new Control[] { save, add });
            // The fill list is added before the bottom panel, so the panel docks first and the
            // list takes the rest.
            Controls.Add(_recordings);
            Controls.Add(buttons);
        }

        private void AddClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { Description = "Select a recording folder" })
            {
                // A path already in the list is not added again; a cancelled browser adds nothing.
                if (dialog.ShowDialog(this) == DialogResult.OK && !_recordings.Items.Contains(dialog.SelectedPath))
                    _recordings.Items.Add(dialog.SelectedPath);
            }
        }

        private void SaveClick(object sender, EventArgs e)
        {
            if (_recordings.Items.Count == 0)
            {
                MessageBox.Show(this, "Please add a recording first.", Text);
                return;
            }
            using (var dialog = new SaveFileDialog { Filter = "Telviren project (*.kml)|*.kml" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                string skipped = Build(_recordings.Items.Cast<string>().ToArray(), dialog.FileName);
                if (skipped.Length > 0)
                    MessageBox.Show(this, "These recordings have no readable travel path:\n" + skipped, Text);
            }
        }

        /// <summary>
        /// Writes the project of the given recording folders to <paramref name="fileName"/> and
        /// returns the folders that were left out, one a line.
        /// </summary>
        public static string Build(string[] folders, string fileName)
        {
            var document = new XElement(Kml + "Document");
            // Collects one dropped folder per line; it stays empty when every folder is included.
            string skipped = "";
            foreach (string folder in folders)
            {
                FramesDataSet frames;
                // A folder is dropped when reading fails, gives no data set, or has no Location
                // rows, so every placemark written has at least one coordinate.
                if (!new FileReader().RetrieveSavedFrameDataSets(folder, out frames) || frames == null || frames.Location.Rows.Count == 0)
                {
                    skipped += folder + Environment.NewLine;
                    continue;
                }

                // Each row becomes longitude,latitude,altitude, the KML order. InvariantCulture
                // keeps '.' as the decimal sign, so Longtitude 4.5, Lattitude 52.1, Altitude 3
                // gives 4.5,52.1,3 on any locale. Points are joined with spaces.
                string coordinates = string.Join(" ", frames.Location.Rows.Cast<FramesDataSet.LocationRow>()
                    .Select(r => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", r.Longtitude, r.Lattitude, r.Altitude)));
                // The name is the folder's last part: C:\rec\run1\ is trimmed to C:\rec\run1,
                // giving run1, where without the trim GetFileName would return an empty name.
                document.Add(new XElement(Kml + "Placemark",
                    new XElement(Kml + "name", Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar))),
                    new XElement(Kml + "ExtendedData",
                        new XElement(Kml + "Data", new XAttribute("name", "Directory"), new XElement(Kml + "value", folder))),
                    new XElement(Kml + "LineString", new XElement(Kml + "coordinates", coordinates))));
            }
            // The file is written even when every folder was dropped, and then it holds an empty
            // Document.
            new XDocument(new XElement(Kml + "kml", document)).Save(fileName);
            return skipped;
        }
    }
}
