/*
 * Provides test doubles and builders for the operator tests. Services hands registered objects to
 * the workflow factories. View records what the image workflow reports, and Map records the
 * field-of-view markers it is asked to show. Data writes configuration paths, workflow XML, JPEGs,
 * camera frames and plain BGR images. User watches for modal dialogs on the test's thread and
 * answers them the way a person would.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using Core.Controllers.AlsaLia.Configuration;
using Core.Layers.Interfaces;
using Core.Utils.LadyBug;
using Core.Utils.Types;
using ObneNex.Interfaces;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;

namespace Tests.Operators
{
    /// <summary>
    /// The services the program registers for the operators that the builder creates.
    /// </summary>
    internal sealed class Services : IWorkflowServiceProvider
    {
        /// <summary>
        /// Keyed by the exact type argument used at registration, so an object registered as
        /// ILadybugContextProvider is found only under that type and not under its concrete class.
        /// </summary>
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public T GetService<T>()
        {
            object s;
            // An unregistered type yields default(T), which is null for the interfaces the tests
            // ask for.
            return _services.TryGetValue(typeof(T), out s) ? (T)s : default(T);
        }

        public void Register<T>(T instance)
        {
            // Registering the same type again replaces the earlier instance.
            _services[typeof(T)] = instance;
        }
    }

    /// <summary>
    /// The program's side of the image workflow: what the workflow hands to the view and to the
    /// callback.
    /// </summary>
    internal sealed class View : IWorkFlowView, IVoidCallback
    {
        /// <summary>
        /// Each list holds the DataType() strings in arrival order, so tests can compare the whole
        /// sequence of results and callbacks.
        /// </summary>
        public readonly List<string> Results = new List<string>();
        public readonly List<string> Callbacks = new List<string>();

        public void SetWorkFlowResult(IPacket p)
        {
            Results.Add(p.DataType());
        }

        public IPacket GetWorkFlowResult()
        {
            // Always returns null; only SetWorkFlowResult is recorded.
            return null;
        }

        public void SetVoidCallbackResult(IPacket p)
        {
            Callbacks.Add(p.DataType());
        }
    }

    /// <summary>
    /// A map that records the markers it is asked to show.
    /// </summary>
    internal sealed class Map : IMap
    {
        /// <summary>
        /// Each marker is stored as { X, Y, travelCourse, viewAzimuth, viewFov }, in the parameter
        /// order of ShowFovMarker.
        /// </summary>
        public readonly List<double[]> Markers = new List<double[]>();
        /// <summary>
        /// Set after every marker and never reset here; a test that waits for a second marker must
        /// Reset it first.
        /// </summary>
        public readonly ManualResetEventSlim Shown = new ManualResetEventSlim();

        /// <summary>
        /// These events accept handlers and drop them, so the map never raises anything.
        /// </summary>
        public event PointClickedDelegate PointClicked { add { } remove { } }
        public event PointClickedDelegate PointMoved { add { } remove { } }
        public event System.Windows.Forms.MouseEventHandler MapClick { add { } remove { } }
        public event System.Windows.Forms.MouseEventHandler MapDoubleClick { add { } remove { } }
        public event BaseLayerChangedDelegate BaseLayerChanged { add { } remove { } }
        public string BaseLayer { get; set; }
        public Envelope Extent { get; set; }
        public IPoint Center { get; set; }
        public void Init() { }
        public void Close() { }
        public List<string> GetSupportedBaseLayers() { return new List<string>(); }
        public ITileDownloader GetTileDownloader(Envelope extent) { return null; }
        public void AddPathToCache(string path) { }
        public void RemovePathFromCache(string path) { }
        public void MeasurementModeChanged(object sender, IMeasurementModeChangedEventArgs args) { }
        public Coordinate ScreenToWorld(Point screenPoint) { return null; }
        public List<ILayerFeature> QueryLayers(Point location, IEnumerable<ILayer> layers) { return new List<ILayerFeature>(); }

        public void ShowFovMarker(IPoint point, double travelCourse, double viewAzimuth, double viewFov)
        {
            // The lock guards the list because a started workflow may call ShowFovMarker on its
            // own thread while the test reads Markers.
            lock (Markers)
                Markers.Add(new[] { point.X, point.Y, travelCourse, viewAzimuth, viewFov });
            // Set only after the marker is added, so a waiter that wakes up always finds it in the
            // list.
            Shown.Set();
        }
    }

    internal static class Data
    {
        public static string Config(string name)
        {
            return ConfigurationHelper.GetAbsoluteConfigurationPath(name);
        }

        public static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no dashes, so every call gets a fresh empty
            // folder; nothing here deletes these folders.
            var dir = Path.Combine(Path.GetTempPath(), "operators-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A small workflow file: the nodes as (id, operator) pairs, then the edges as (from, to).
        /// </summary>
        public static string Flow(string[,] nodes, string[,] edges)
        {
            // Ids and operator names are pasted in unescaped, so they must not contain XML special
            // characters such as '<' or '&'.
            var xml = "<WorkFlow><Nodes>";
            // Row i of the array is one node: column 0 is its Id and column 1 its operator type,
            // e.g. { "Begin", "X" } becomes
            // <Node><Id>Begin</Id><TelvirenFlowOperator>X</TelvirenFlowOperator></Node>.
            for (int i = 0; i < nodes.GetLength(0); i++)
                xml += "<Node><Id>" + nodes[i, 0] + "</Id><TelvirenFlowOperator>" + nodes[i, 1] + "</TelvirenFlowOperator></Node>";
            xml += "</Nodes><Connections>";
            for (int i = 0; i < edges.GetLength(0); i++)
                xml += "<Connection><From>" + edges[i, 0] + "</From><To>" + edges[i, 1] + "</To></Connection>";
            // Each flow gets its own new folder, so the fixed name flow.xml never collides with
            // another flow.
            var file = Path.Combine(NewFolder(), "flow.xml");
            File.WriteAllText(file, xml + "</Connections></WorkFlow>");
            return file;
        }

        /// <summary>
        /// A JPEG of one colour, as a camera records it.
        /// </summary>
        public static byte[] Jpeg(Color color, int width = 64, int height = 48)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                // JPEG is lossy, so decoded pixels only approximate this colour; the tests compare
                // channels against thresholds rather than exact values.
                g.Clear(color);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// A frame of camera images packed as the controller inserts it into the image workflow.
        /// </summary>
        public static IPacket Frame(params SerializebleImage[] images)
        {
            // The type string must match the name the image workflow routes on; a different string
            // makes the workflow drop the packet, as the drop test shows.
            return new Packet(new Pair<int, SerializebleImageArray>(-1, new SerializebleImageArray(1, 1, images)),
                Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleImageArray2CamIdLordeTecArray");
        }

        public static SerializebleImage Image(int cam, Color color)
        {
            return new SerializebleImage { cam = cam, imageData = Jpeg(color), type = "jpg" };
        }

        /// <summary>
        /// A BGR image of one colour.
        /// </summary>
        public static LordeTec LordeTec(int width, int height, byte b, byte g, byte r)
        {
            // Three bytes per pixel with no row padding, e.g. 4 x 2 pixels give 24 bytes and a
            // stride of 12.
            var data = new byte[width * height * 3];
            for (int i = 0; i < data.Length; i += 3)
            {
                // Bytes are written blue, green, red, matching LordeTecFormat.Bgr.
                data[i] = b;
                data[i + 1] = g;
                data[i + 2] = r;
            }
            return new LordeTec { Width = width, Height = height, Stride = width * 3, BytesPerChannel = 1, Format = LordeTecFormat.Bgr, Data = data };
        }
    }
}

namespace Tests.Operators
{
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Answers the modal dialogs that operators open on the test's thread, as a user would: a file
    /// dialog gets the given file name and is saved, a message box is answered "No".
    /// </summary>
    internal sealed class User : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer raises Tick through the message loop of the creating thread. A
        /// modal dialog on that thread runs its own loop, so the timer keeps firing while the
        /// dialog blocks the test. The interval is 200 ms.
        /// </summary>
        private readonly Timer _timer = new Timer { Interval = 200 };
        public readonly List<string> Dialogs = new List<string>();

        public User(string saveAs)
        {
            _timer.Tick += (s, e) =>
            {
                // The snapshot taken by ToList is needed because clicking a button closes the form
                // and changes Application.OpenForms during the loop.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    var controls = All(form).ToList();
                    // An editable drop-down combo box is taken as the file-name field. When one is
                    // present the dialog is answered with Save, otherwise with No.
                    var name = controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                    var button = controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == (name != null ? "Save" : "No"));
                    // Forms without the wanted button are skipped and checked again on the next
                    // tick.
                    if (button == null)
                        continue;
                    // The dialog's title is recorded before answering, so tests can count how many
                    // dialogs were opened.
                    Dialogs.Add(form.Text);
                    if (name != null)
                        name.Text = saveAs;
                    // The file name is typed in before the click, so Save uses the requested path.
                    button.PerformClick();
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Depth-first: each control is yielded before its children, so buttons nested in panels
        /// are found too.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (var child in All(c))
                    yield return child;
            }
        }

        public void Dispose()
        {
            // Disposing the timer stops it, so no dialog is answered after the test leaves the
            // using block.
            _timer.Dispose();
        }
    }
}
