/*
 * Builds small recording folders, each with a frames.xml, and merges them in one of two ways:
 * through the merger control loaded from its module, with its dialogs answered, or through
 * FramesDatasetMerger directly. Each test then reads the merged frames.xml back to check which
 * locations and images it holds. Recording writes the inputs and Read loads the output. Every test
 * works under its own temporary root folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Models;
using Core.Visualizers.RecordingMerger;
using Ninject;
using Ninject.Modules;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class RecordingMergerTests : VisualizerTest
    {
        private static readonly DateTime T0 = new DateTime(2021, 6, 1, 9, 0, 0);

        /// <summary>
        /// A recording folder with frames.xml of one location per NMEA sentence, each with one
        /// image.
        /// </summary>
        private static DirectoryInfo Recording(string parent, string name, string camera, params string[] nmea)
        {
            var dir = Directory.CreateDirectory(Path.Combine(parent, name));
            var set = new FramesDataSet();
            for (int i = 0; i < nmea.Length; i++)
            {
                // Values go in by the Location table's column order, and the last one is the NMEA
                // sentence, which may be null. Frame i gets latitude 52 + i * 0.001, so frame 1
                // has 52.001, as checked at the end.
                set.Tables["Location"].Rows.Add(Guid.NewGuid(), 52 + i * 0.001, 6d, T0.AddSeconds(i), 90d, 0d, 90d, 1d, (byte)8, 0d, 0d, nmea[i]);
                // The image row is tied to the location row just added, and its file name is the
                // camera plus the index, so master frame 1 gives "front1.jpg". The "C:/old" path
                // is expected to be replaced in the merge by the recording's own folder.
                set.Image.AddImageRow(Guid.NewGuid(), set.Location[i], "C:/old", camera + i + ".jpg", i * 100);
            }
            // Written under the name the merged output is read from too.
            set.WriteXml(Path.Combine(dir.FullName, "frames.xml"));
            return dir;
        }

        /// <summary>The merged frames.xml.</summary>
        private static FramesDataSet Read(string path)
        {
            var set = new FramesDataSet();
            using (var stream = File.OpenRead(path))
                set.ReadXml(stream);
            return set;
        }

        [Fact]
        public void TwoRecordingsAreMergedIntoOne()
        {
            // A fresh GUID-named root keeps runs from finding each other's folders.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"))).FullName;
            // Master and slave share sentences 2 and 3; the slave's sentence 9 matches no master
            // frame.
            var master = Recording(root, "master", "front", "$GPGGA,1", "$GPGGA,2", "$GPGGA,3");
            var slave = Recording(root, "slave", "back", "$GPGGA,2", "$GPGGA,3", "$GPGGA,9");
            var output = Directory.CreateDirectory(Path.Combine(root, "out"));

            var mediator = new TestMediator(null);
            var kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            kernel.Bind<Core.Layers.Interfaces.IMediator>().ToConstant(mediator);
            // The module type is not public, so it is created by reflection with nonPublic set to
            // true.
            var module = (INinjectModule)Activator.CreateInstance(typeof(RecordingMergerControl).Assembly.GetType("Core.Visualizers.RecordingMerger.RecordingMergerModule"), true);
            kernel.Load(module);

            var control = kernel.Get<RecordingMergerControl>();
            using (var form = Ui.Show(control))
            {
                control.Init();
                // Each folder button opens the folder dialog in the folder of the player's
                // current file; the test confirms it there.
                foreach (var pick in new[] { Tuple.Create(master, "buttonMaster"), Tuple.Create(slave, "buttonSlave"), Tuple.Create(output, "buttonOutDir") })
                {
                    // Pointing the current file into the wanted folder makes the confirmed dialog
                    // return that folder.
                    mediator.CurrentFile = Path.Combine(pick.Item1.FullName, "setup.hsf");
                    Ui.Answer<Form>(f =>
                    {
                        // Skips the test's own form and any form that is not modal, so only the
                        // folder dialog is closed with OK.
                        if (f == form || !f.Modal)
                            return false;
                        f.DialogResult = DialogResult.OK;
                        return true;
                    });
                    Ui.Field<Button>(control, pick.Item2).PerformClick();
                }
                var merge = Ui.Field<Button>(control, "Merge");
                // Once master, slave and output are all chosen, Merge is expected to be enabled.
                Assert.True(merge.Enabled);
                Assert.Equal(master.FullName, Ui.Field<Label>(control, "labelMaster").Text);

                var messages = new System.Collections.Generic.List<string>();
                Ui.AnswerMessageBox(DialogResult.OK, messages);
                merge.PerformClick();
                // The merge reports its end in a message box, which is answered and recorded, so
                // the test waits for that text.
                Assert.True(Ui.WaitFor(() => messages.Count > 0), "the merge did not finish");
                Assert.Contains("Merging Completed", messages[0]);
                Assert.Equal(100, Ui.Field<ProgressBar>(control, "progressBar1").Value);
                control.Close();
            }

            // The output lands in a subfolder named after the master folder.
            var merged = Read(Path.Combine(output.FullName, "master", "frames.xml"));
            Assert.Equal(3, merged.Location.Rows.Count);
            // The slave's images join the master locations with the same NMEA sentence; the
            // slave location without a match adds nothing.
            var second = merged.Location.Single(l => l.NMEA == "$GPGGA,2");
            Assert.Equal(new[] { "back0.jpg", "front1.jpg" }, merged.Image.Where(i => i.Location == second.GUID).Select(i => i.File).OrderBy(f => f));
            // There are 3 front images plus back0 (sentence 2) and back1 (sentence 3), which makes
            // 5; back2 (sentence 9) is dropped.
            Assert.Equal(5, merged.Image.Rows.Count);
            Assert.DoesNotContain(merged.Image, i => i.File == "back2.jpg");
            // Every image points at its own recording folder.
            Assert.All(merged.Image.Where(i => i.File.StartsWith("front")), i => Assert.Equal(master.FullName + "/", i.Path));
            Assert.All(merged.Image.Where(i => i.File.StartsWith("back")), i => Assert.Equal(slave.FullName + "/", i.Path));
        }

        [Fact]
        public void MergingCopiesThePreviousPositionOntoAFrameTheOtherRecordingLacks()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"))).FullName;
            var master = Recording(root, "master", "front", "$GPGGA,1", "$GPGGA,2", "$GPGGA,3");
            var slave = Recording(root, "slave", "back", "$GPGGA,1", "$GPGGA,3");
            var destination = new DirectoryInfo(Path.Combine(root, "out"));

            // Uses the merger without the control, so the merge style and the progress events can
            // be checked directly.
            var merger = new FramesDatasetMerger(destination, master, slave, FramesDatasetMerger.MergeStyle.USE_PREVIOUS_SLAVE_POSITION_ON_NO_SLAVE_DATA);
            var progress = new System.Collections.Generic.List<double>();
            merger.Progress += (s, p) => progress.Add(p);
            merger.Merge();

            // These are the progress values expected, in order, for this three-frame merge.
            Assert.Equal(new double[] { 10, 20, 30, 70, 100 }, progress);
            var merged = Read(Path.Combine(destination.FullName, "frames.xml"));
            // The second frame has no image in the slave, so it takes the first frame's position
            // and sentence; the others keep their own.
            Assert.Equal(new[] { "$GPGGA,1", "$GPGGA,1", "$GPGGA,3" }, merged.Location.Select(l => l.NMEA));
            Assert.Equal(merged.Location[0].Lattitude, merged.Location[1].Lattitude);
            Assert.NotEqual(merged.Location[0].Lattitude, merged.Location[2].Lattitude);
        }

        [Fact]
        public void APreviousPositionIsCopiedBetweenTheRightRowsAfterAFrameWithoutNmea()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "merge-" + Guid.NewGuid().ToString("N"))).FullName;
            // The master's first frame has no NMEA sentence, and its second frame matches the
            // slave's only frame.
            var master = Recording(root, "master", "front", null, "$GPGGA,1", "$GPGGA,2");
            var slave = Recording(root, "slave", "back", "$GPGGA,1");
            var destination = new DirectoryInfo(Path.Combine(root, "out"));

            new FramesDatasetMerger(destination, master, slave, FramesDatasetMerger.MergeStyle.USE_PREVIOUS_SLAVE_POSITION_ON_NO_SLAVE_DATA).Merge();

            var merged = Read(Path.Combine(destination.FullName, "frames.xml"));
            // The third frame lacks the slave's images, so it takes the second frame's position;
            // the frame without NMEA and the matched frame keep their own.
            Assert.True(merged.Location[0].IsNMEANull());
            Assert.Equal(new[] { "$GPGGA,1", "$GPGGA,1" }, merged.Location.Skip(1).Select(l => l.NMEA));
            // 52.001 is frame 1's latitude, compared to six decimals; frame 2 is expected to carry
            // the same value.
            Assert.Equal(52.001, merged.Location[1].Lattitude, 6);
            Assert.Equal(52.001, merged.Location[2].Lattitude, 6);
        }
    }
}
