/*
 * Checks that the frame feed module sends what the mediator plays to a UDP endpoint, as CSV or
 * NMEA. Feed builds the module through Ninject with a test mediator and drives the panel's
 * controls by name. It creates and starts a feed aimed at a local listener, then runs the test's
 * play action to push frames or play direction changes. Only the first datagram is read, so a test
 * proves something was skipped by showing that a later message arrived first.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Core.Utils.Types;
using Core.Visualizers.FrameFeed;
using Core.Visualizers.FrameFeed.Controls;
using Core.Visualizers.Interfaces;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class FrameFeedTests : VisualizerTest
    {
        /// <summary>
        /// Opens the frame feed panel from its module, creates a feed with the chosen feed, format
        /// and UDP transport, points the transport at a listener on 127.0.0.1 and starts it.
        /// </summary>
        private static string[] Feed(string feed, string format, Action<TestMediator> play)
        {
            var mediator = new TestMediator(null);
            var kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            // A constant binding makes the module's control and the test share one mediator.
            kernel.Bind<Core.Layers.Interfaces.IMediator>().ToConstant(mediator);
            kernel.Load(new FrameFeedModule());

            // Port 0 lets the system pick a free port, which is read back from LocalEndPoint
            // below.
            using (var listener = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var control = (FrameFeedControl)kernel.Get<IVisualizer>();
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    Ui.Field<ComboBox>(control, "comboBoxFeeds").SelectedItem = feed;
                    Ui.Field<ComboBox>(control, "comboBoxFormat").SelectedItem = format;
                    Ui.Field<Button>(control, "buttonCreate").PerformClick();

                    // Creating adds a ServiceView for the new feed; its host, port and Start
                    // controls are found by name.
                    var view = Ui.All(control).OfType<ServiceView>().Single();
                    Ui.Find<TextBox>(view, "host").Text = "127.0.0.1";
                    Ui.Find<TextBox>(view, "port").Text = ((IPEndPoint)listener.Client.LocalEndPoint).Port.ToString();
                    Ui.Find<Button>(view, "Start").PerformClick();

                    play(mediator);
                    // Receive blocks, so the 5 s timeout turns a missing datagram into a
                    // SocketException instead of a hung test.
                    listener.Client.ReceiveTimeout = 5000;
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    var received = Encoding.ASCII.GetString(listener.Receive(ref sender));
                    control.Close();
                    // The last label of the service view holds its status text.
                    return new[] { received, Ui.All(view).OfType<Label>().Last().Text };
                }
            }
        }

        [Fact]
        public void EveryNewFrameGoesOutOverUdpAsPositionLines()
        {
            var fix = new SerializebleGPSInfo { lattitude = 52.25, longtitude = 6.5, altitude = 12, heading = 90, time = new DateTime(2022, 1, 2, 3, 4, 5, DateTimeKind.Utc) };

            var result = Feed("Frames", "CSV", m => m.PlayFrame(7, new SerializebleImage(), fix));

            // The time is written in round-trip ISO 8601 form with seven fractional digits and Z
            // for UTC, followed by latitude, longitude, altitude and heading.
            Assert.Equal("GPS,2022-01-02T03:04:05.0000000Z,52.25,6.5,12,90", result[0]);
            Assert.Equal("Running", result[1]);
        }

        [Fact]
        public void PlayDirectionFeedSendsOnlyDirectionChanges()
        {
            var result = Feed("Play direction", "CSV", m =>
            {
                // A frame is not fed by a play direction feed.
                m.PlayFrame(1, new SerializebleGPSInfo { lattitude = 1 });
                m.ChangePlayDirection((int)IPlayDirection.PlayReverse);
            });

            // Had the frame been sent, it would have been the first datagram; the enum's name is
            // sent, not its number.
            Assert.Equal("PLAYDIRECTION,PlayReverse", result[0]);
        }

        [Fact]
        public void NmeaFeedSendsTheRecordedSentencesAndSkipsFramesWithoutOne()
        {
            var result = Feed("Frames", "NMEA", m =>
            {
                m.PlayFrame(1, new SerializebleGPSInfo { lattitude = 1 });
                m.PlayFrame(2, new SerializebleGPSInfo { NMEA = "$GPGGA,080000.00,5200.000,N,00600.000,E,1,08,1.0,0.0,M,0.0,M,,*00\r\n" });
            });

            // The frame without NMEA sends nothing, and the recorded sentence goes out without its
            // trailing CR LF.
            Assert.Equal("$GPGGA,080000.00,5200.000,N,00600.000,E,1,08,1.0,0.0,M,0.0,M,,*00", result[0]);
        }
    }
}
