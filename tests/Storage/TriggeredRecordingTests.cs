/*
 * Writes legacy recordings with BinaryFormatter and reads them back through StorageReaderClient
 * and FileReader. The recording holds GPS fixes, event markers and camera images. The tests check
 * that positions are taken per event, that frames come back by index, and that adding a recording
 * with none open loads it. They also check that a late camera joins the frames of matching time,
 * and that the signal summary writes times in one format under a 12-hour culture. Reader tests
 * wait for StorageReadyEvent before querying.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using Core.Models.Types;
using Core.Storage;
using Core.Utils.Types;
using Core.Utils.ZenneVik;
using Xunit;

namespace Tests.Storage
{
    public class TriggeredRecordingTests
    {
        /// <summary>
        /// Time origin of every written object; each expected stamp is an offset from it.
        /// </summary>
        private static readonly DateTime T0 = new DateTime(2019, 3, 2, 8, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Writes a legacy recording: one file per device with its objects one after the other,
        /// and index.hrs with an entry (device, offset, time) per object, in the given order.
        /// </summary>
        private static void WriteRecording(string dir, IEnumerable<KeyValuePair<string, TelvirenObject>> objects)
        {
            var formatter = new BinaryFormatter();
            // One open stream per device, created on that device's first object. The stream's
            // position before each Serialize call becomes that object's offset.
            var streams = new Dictionary<string, FileStream>();
            var entries = new List<SerializebleIndexEntry>();
            foreach (var item in objects)
            {
                FileStream stream;
                if (!streams.TryGetValue(item.Key, out stream))
                    streams[item.Key] = stream = File.Create(Path.Combine(dir, item.Key));
                // index counts entries in write order, so it follows the order of the objects and
                // not time. For example, the sixth GPS fix gets index 5 and the first RawGPS
                // object gets index 6.
                entries.Add(new SerializebleIndexEntry { device = item.Key, offset = stream.Position, stamp = item.Value.stamp, index = entries.Count });
                formatter.Serialize(stream, item.Value);
            }
            // Closed before index.hrs is written, so every device file is complete first.
            foreach (var stream in streams.Values)
                stream.Close();
            using (var index = File.Create(Path.Combine(dir, "index.hrs")))
            {
                // Stored newest first: the reader must put them back in time order.
                foreach (var entry in entries.OrderByDescending(e => e.stamp))
                    formatter.Serialize(index, entry);
            }
        }

        private static KeyValuePair<string, TelvirenObject> Item(string device, TelvirenObject value)
        {
            return new KeyValuePair<string, TelvirenObject>(device, value);
        }

        /// <summary>
        /// Six GPS fixes half a second apart and three events, one a second, each triggering the
        /// camera, whose image arrives 20 ms later.
        /// </summary>
        private static string WriteTriggeredRecording()
        {
            var dir = StorageFiles.NewFolder();
            var objects = new List<KeyValuePair<string, TelvirenObject>>();
            // Fixes at 0, 0.5, ... 2.5 s with latitude rising 0.001 per fix. The fix at whole
            // second k (k = 0, 1, 2) is fix 2k, with latitude 52 + 0.002k.
            for (int k = 0; k < 6; k++)
            {
                objects.Add(Item("GPS", new SerializebleGPSInfo { stamp = T0.AddSeconds(k * 0.5), lattitude = 52.0 + 0.001 * k, longtitude = 6.0, NMEA = "$GPGGA,080000.00,5200.000,N,00600.000,E,1,08,1.0,0.0,M,0.0,M,,*00" }));
            }
            for (int k = 0; k < 3; k++)
            {
                // For each second k, an event at k s and a camera image at k s + 20 ms carrying
                // the byte k, so an image shows which frame came back.
                objects.Add(Item("RawGPS", new SerializebleRawGPS { stamp = T0.AddSeconds(k), NMEA = "$EVT,1".ToCharArray() }));
                objects.Add(Item("cam1", new SerializebleImage { stamp = T0.AddSeconds(k).AddMilliseconds(20), cam = 1, imageData = new[] { (byte)k } }));
            }
            WriteRecording(dir, objects);
            return dir;
        }

        [Fact]
        public void TriggeredFramesAreRebuiltInTimeOrderWithTheFixNearestEachEvent()
        {
            var dir = WriteTriggeredRecording();
            // Saves a default camera setup as setup.hsf next to the recording, for the reader to
            // find.
            CameraServerConfiguration.Save(new CameraServerConfiguration(), dir, "setup.hsf");

            using (var ladybug = new TestLadybugContextProvider())
            using (var ready = new ManualResetEventSlim())
            {
                // A fresh StorageReader and no storage server client; both handlers are attached
                // before OpenRecording, so no event is missed.
                var client = new StorageReaderClient(new StorageReader(), ladybug, null);
                var frames = new BlockingCollection<List<TelvirenObject>>();
                client.StorageReadyEvent += ready.Set;
                client.NewFrameEvent += frames.Add;
                Assert.True(client.OpenRecording(dir));
                // Queries wait for StorageReadyEvent, which marks that loading has finished.
                Assert.True(ready.Wait(20000), "the recording was not loaded");

                var locations = client.GetGPSPositions().Rows.Cast<DataRow>();
                // One position per event: 52.0, 52.002 and 52.004 are the fixes at 0, 1 and 2 s.
                // Rounding to nine digits removes the floating error of 0.001 * k.
                Assert.Equal(new[] { 52.0, 52.002, 52.004 }, locations.Select(l => Math.Round((double)l["Lattitude"], 9)).ToArray());
                // Row stamps are the image times, event + 20 ms, not the fix times; they are
                // compared in UTC.
                Assert.Equal(new[] { 0, 1, 2 }.Select(k => T0.AddSeconds(k).AddMilliseconds(20)), locations.Select(l => ((DateTime)l["Stamp"]).ToUniversalTime()));

                // Index 1 is the second frame, whose image carries the byte 1.
                client.GotoFrame(GotoFrameModes.IndexedFrame, 1);
                List<TelvirenObject> frame;
                Assert.True(frames.TryTake(out frame, 10000), "no frame");
                Assert.Equal(new byte[] { 1 }, Assert.Single(frame.OfType<SerializebleImage>()).imageData);
                client.Close();
            }
        }

        [Fact]
        public void AddingARecordingWhenNoneIsOpenStartsIt()
        {
            var dir = WriteTriggeredRecording();

            using (var ladybug = new TestLadybugContextProvider())
            using (var ready = new ManualResetEventSlim())
            {
                var client = new StorageReaderClient(new StorageReader(), ladybug, null);
                client.StorageReadyEvent += ready.Set;
                // As File > Add does before any recording was opened.
                Assert.True(System.Threading.Tasks.Task.Run(() => client.AddRecording(dir)).Wait(20000), "adding did not return");
                Assert.True(ready.Wait(20000), "the recording was not loaded");
                Assert.Equal(3, client.GetGPSPositions().Rows.Count);
                client.Close();
            }
        }

        [Fact]
        public void ACameraStartingMoreThanASecondLaterJoinsTheFramesOfItsOwnTime()
        {
            // Two cameras at ten frames a second; cam2 starts 1.2 s after cam1.
            var entries = Enumerable.Range(0, 20).Select(k => new SerializebleIndexEntry { device = "cam1", stamp = T0.AddMilliseconds(100 * k), index = k })
                .Concat(Enumerable.Range(12, 8).Select(k => new SerializebleIndexEntry { device = "cam2", stamp = T0.AddMilliseconds(100 * k), index = 20 + k })).ToList();

            Dictionary<int, List<SerializebleIndexEntry>> frames;
            // Groups the entries into frames keyed by frame number and returns them through the
            // out dictionary.
            new FileReader().CreateFrameListNew(entries, out frames);

            // cam1 alone sets the count at 20; cam2 adds no frames of its own.
            Assert.Equal(20, frames.Count);
            // Frame 12 is cam2's first frame, at 1.2 s, and holds both cameras.
            Assert.Equal(new[] { "cam1", "cam2" }, frames[12].Select(e => e.device).OrderBy(d => d));
            Assert.All(frames[12], e => Assert.Equal(T0.AddMilliseconds(1200), e.stamp));
        }

        [Fact]
        public void TheSignalSummaryHoldsDateAndTimeInOneFormatWhateverTheCulture()
        {
            var dir = StorageFiles.NewFolder();
            // Five cam1 entries 100 ms apart, starting 45 ms past T0 plus five hours, so they run
            // from 45 to 445 ms past 13:00.
            var entries = Enumerable.Range(0, 5).Select(k => new SerializebleIndexEntry { device = "cam1", stamp = T0.AddHours(5).AddMilliseconds(45 + 100 * k), index = k }).ToList();
            var reader = new FileReader();
            // CreateFrameList writes Signals.csv into this folder.
            reader.SetFilePath(dir);

            // Saved and restored in finally, so later code on this thread keeps its culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            // A culture with a 12-hour clock: 13:00 is "1:00:00 PM".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            try
            {
                reader.CreateFrameList(entries);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // The start and stop time of the camera's first row.
            var row = File.ReadAllLines(Path.Combine(dir, "Signals.csv"))[1].Split(',');
            // Expected on a 24-hour clock with three-digit milliseconds: the start is the first
            // entry at 45 ms, and the stop is the last at 45 + 4 * 100 = 445 ms.
            Assert.Equal(new[] { "2019-03-02 13:00:00.045", "2019-03-02 13:00:00.445" }, row.Skip(1).Take(2));
        }
    }
}
