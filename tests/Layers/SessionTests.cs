/*
 * Checks that the session controller saves the open recording, frame, base layer and layer
 * settings to a file. A saved session is applied in two stages: the recording is opened and the
 * base layer set at once, while the frame and layers wait until the storage raises
 * StorageHasFinishedInitialization. The controller, map and layer manager are fakes whose handlers
 * record calls, and each test raises the captured event itself to simulate the storage finishing.
 * The tests also check that a session given while another is pending is refused, and that a
 * recording that fails to open leaves the controller free at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Layers.Interfaces;
using Core.Utils.Sessions;
using Core.Utils.Sessions.XML;
using ObneNex.Interfaces;
using Xunit;

namespace Tests.Layers
{
    public class SessionTests
    {
        [Fact]
        public void SessionIsSavedToItsFileAndAppliedAgain()
        {
            string dir = FeatureLayerTests.TempDir();
            string recording = Path.Combine(dir, "recording.hrs");
            File.WriteAllText(recording, "");
            string sessionFile = Path.Combine(dir, "work.hmpproj");

            // RD input, WGS84 output, one connection option and one attribute definition, so each
            // part can be compared after the trip through the session file.
            var settings = new SerializableLayerIOSettings { InputFormat = EPSG.RD, OutputFormat = EPSG.WGS84 };
            settings.Options["ConnectionString"] = Path.Combine(dir, "roads.shp");
            settings.AtrributeDefinitions.Add(new KeyValuePair<string, Type>("name", typeof(string)));
            // The one layer the manager reports; its settings are what the session stores.
            var details = new Fake<ILayerDetails>().On("get_Settings", a => settings);
            var inserted = new List<ILayerIOSettings>();
            var layers = new Fake<ILayerManager>()
                .On("CopyLayerDetails", a => new List<ILayerDetails> { details.Object })
                .On("CopyLayers", a => new List<ILayer>())
                .On("Insert", a => { inserted.Add((ILayerIOSettings)a[0]); return null; });

            // Backs the fake map's getter and setter, so the test can see loading set the base
            // layer back to the saved "Bing".
            string baseLayer = "Bing";
            var map = new Fake<IMap>()
                .On("get_BaseLayer", a => baseLayer)
                .On("set_BaseLayer", a => baseLayer = (string)a[0])
                .On("GetSupportedBaseLayers", a => new List<string> { "OSM", "Bing" });
            // Filled when the controller subscribes through the event's add accessor, so the test
            // can raise the event later.
            EventHandler storageReady = null;
            var opened = new List<string>();
            var frames = new List<int>();
            var controller = new Fake<IAlsaLia>()
                .On("add_StorageHasFinishedInitialization", a => storageReady += (EventHandler)a[0])
                .On("get_Map", a => map.Object)
                .On("get_CurrentFile", a => recording)
                .On("get_CurrentFrameIndex", a => 42)
                .On("OpenFile", a => { opened.Add((string)a[0]); return true; })
                .On("GotoFrame", a => { frames.Add((int)a[0]); return null; });

            var sessions = new SessionController(controller.Object, layers.Object);
            // The file dialogs of Save As and Open hand their file name to these two.
            Call(sessions, "SaveSession", sessionFile);
            // The frame number comes from the fake's CurrentFrameIndex of 42.
            Assert.Contains("<FrameNumber>42</FrameNumber>", File.ReadAllText(sessionFile));

            baseLayer = "OSM";
            Call(sessions, "LoadSession", sessionFile);
            Assert.Equal(new[] { recording }, opened);
            // The base layer is already restored while the storage is still initializing, unlike
            // the layers and the frame.
            Assert.Equal("Bing", baseLayer);
            // Not ready while the opened recording is still initializing.
            Assert.False(sessions.Ready);

            // Layers and frame follow once the recording has been opened.
            storageReady(controller.Object, EventArgs.Empty);
            Assert.True(sessions.Ready);
            Assert.Equal(new[] { 42 }, frames);
            // Exactly one layer is inserted, and its settings carry the saved connection string,
            // attribute type and input projection.
            var layer = Assert.Single(inserted);
            Assert.Equal(settings.Options["ConnectionString"], layer.Options["ConnectionString"]);
            Assert.Equal(typeof(string), layer.AtrributeDefinitions.Single(d => d.Key == "name").Value);
            Assert.Equal(EPSG.RD, layer.InputFormat);
        }

        [Fact]
        public void SessionWithAPositionGoesToTheNearestFrameAndKeepsTheOpenLayersWhenAsked()
        {
            EventHandler storageReady = null;
            var frames = new List<int>();
            var layers = new Fake<ILayerManager>().On("CopyLayers", a => new List<ILayer>());
            var controller = new Fake<IAlsaLia>()
                .On("add_StorageHasFinishedInitialization", a => storageReady += (EventHandler)a[0])
                .On("OpenFile", a => true)
                .On("Frame", a => (double)a[0] == 5.1 && (double)a[1] == 52.2 ? 17 : -1)
                .On("GotoFrame", a => { frames.Add((int)a[0]); return null; });
            string recording = Path.Combine(FeatureLayerTests.TempDir(), "recording.hrs");
            File.WriteAllText(recording, "");

            var sessions = new SessionController(controller.Object, layers.Object);
            sessions.ApplySession(new ObneNexSession { CurrentFile = recording, Longitude = 5.1, Latitude = 52.2, IgnoreLayers = true });
            // A second session is refused while one is pending.
            sessions.ApplySession(new ObneNexSession { CurrentFile = recording });
            storageReady(controller.Object, EventArgs.Empty);

            Assert.Equal(new[] { 17 }, frames);
            // A single OpenFile call: the second session was dropped, not applied after the first.
            Assert.Single(controller.Calls, c => c.Key == "OpenFile");
            // IgnoreLayers keeps the manager's layers, so nothing is removed or inserted.
            Assert.DoesNotContain(layers.Calls, c => c.Key == "Remove" || c.Key == "Insert");
            Assert.True(sessions.Ready);
        }

        [Fact]
        public void SessionWhoseRecordingFailsToOpenLeavesTheControllerReadyForTheNext()
        {
            var controller = new Fake<IAlsaLia>().On("OpenFile", a => false);
            string recording = Path.Combine(FeatureLayerTests.TempDir(), "recording.hrs");
            File.WriteAllText(recording, "");

            var sessions = new SessionController(controller.Object, new Fake<ILayerManager>().Object);
            sessions.ApplySession(new ObneNexSession { CurrentFile = recording });
            // A failed open leaves nothing pending, so the controller is ready at once and the
            // next session opens its recording again.
            Assert.True(sessions.Ready);
            sessions.ApplySession(new ObneNexSession { CurrentFile = recording });
            Assert.Equal(2, controller.Calls.Count(c => c.Key == "OpenFile"));
        }

        /// <summary>
        /// SaveSession and LoadSession are non-public. Reflection picks the instance overload that
        /// takes one string and invokes it as the file dialogs would.
        /// </summary>
        private static void Call(SessionController sessions, string method, string path)
        {
            typeof(SessionController).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string) }, null)
                .Invoke(sessions, new object[] { path });
        }
    }
}
