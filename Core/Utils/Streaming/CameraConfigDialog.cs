/*
 * Lets the user edit a camera server configuration that the caller passes in by ref. The
 * constructor copies the existing servers into lstCameras, and CameraConfig_Load then runs each
 * discovery in turn on the UI thread: DirectShow webcams, Bonjour, IQeye and Arecont UDP
 * broadcasts, and Sony discovery. Each discovery fills its own list. Picking an entry, typing an
 * address or ticking a checkbox calls AddCameraToConfig, which appends a CameraServer with its
 * windows to the shared _cameraServerConfig; RefillCameras then renumbers every window. The ref
 * constructor must be used, because Load and the add handlers rely on fields that only it sets.
 */
using iptb;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Models.CameraWindow;
using Bonjour;
using DirectShowLib;

namespace Core.Utils.Streaming
{
    public partial class CameraConfigDialog : Form
    {
        /// <summary>
        /// Only btnClose_Click sets this to true. It stays false if the dialog is closed any other
        /// way, so callers can tell whether "Gereed" ended it.
        /// </summary>
        public bool SetNewConfig { get; set; }

        /// <summary>
        /// The configuration being edited. It is the object the caller passed in, or the new one
        /// written back into the caller's ref, so every add or remove here changes the caller's
        /// configuration directly.
        /// </summary>
        private Core.Models.Types.CameraServerConfiguration _cameraServerConfig;

        private Bonjour.DNSSDEventManager _eventManager;
        private Bonjour.DNSSDService _service;
        private Bonjour.DNSSDService _browser;
        private Bonjour.DNSSDService _browserLocal;
        /// <summary>
        /// Resolved Bonjour devices keyed by host name. ServiceResolved uses the key to skip a host
        /// it has already resolved.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, ResolveData> _devices;
        /// <summary>
        /// The local machine name. AddCameraToConfig stores it as Recoder on every server it
        /// creates, and it appears in the Server column.
        /// </summary>
        private string _hostName;


        /// <summary>
        /// The callback passed to Sony SyncDiscover. The constructor builds it by binding
        /// sync_discovery_callback by name.
        /// </summary>
        private Sony.CALLALIO.Discovery.ATDCV.CallbackSyncDiscover sync_delegate_;
        /// <summary>
        /// The signature used to marshal append_textBox_devices onto the UI thread.
        /// </summary>
        private delegate void AppendTextBoxDevices(string content);
        /// <summary>
        /// Counts the Sony devices reported so far; sync_discovery_callback refuses more after
        /// five. The count is never reset, so once five devices are listed, a later refreshSony
        /// call in the same dialog adds nothing.
        /// </summary>
        private int num;
        /// <summary>
        /// Passed unchanged to SyncDiscover as the callback parameter; the callback does not read
        /// it.
        /// </summary>
        IntPtr cb_param_ = IntPtr.Zero;

        /// <summary>
        /// The adapter address for Sony discovery. The constructor calls init() on it as its last
        /// step, before Load calls refreshSony.
        /// </summary>
        Sony.CALLALIO.CommonDef.IpAddress adapter_ip_ = new Sony.CALLALIO.CommonDef.IpAddress();
        /// <summary>
        /// The progress window. The constructor shows it, and CameraConfig_Load updates its label
        /// and progress and hides it at the end.
        /// </summary>
        private Core.Utils.GenericHelpForms.SearchingDialog _searching;
        /// <summary>
        /// Stays true while the constructor ticks chkLadyBug from the existing configuration.
        /// Without it, setting Checked would run chkLadyBug_CheckedChanged and add a second LadyBug
        /// server.
        /// </summary>
        private bool _initializing = true;
        private global::uEye m_uEye;

        /// <summary>
        /// Leaves _cameraServerConfig, _searching and _devices null, so Load and the add handlers
        /// cannot work on a form built this way.
        /// </summary>
        public CameraConfigDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Takes the configuration by ref so that a null argument can be replaced with a new
        /// configuration and the caller receives that new object.
        /// </summary>
        public CameraConfigDialog(ref CameraServerConfiguration conf)
        {
            InitializeComponent();

            _hostName = Dns.GetHostName();


            _searching = new Core.Utils.GenericHelpForms.SearchingDialog();
            _searching.SetLabel("Initializing");
            _searching.Show();

            txtIP.Text = "192.168.2.37";
            _hostName = Dns.GetHostName();

            if (conf == null)
            {
                conf = new CameraServerConfiguration();
            }

            _cameraServerConfig = conf;

            // Later code adds to and loops over CameraServers, so a missing list is replaced with
            // an empty one first.
            if (_cameraServerConfig.CameraServers == null)
            {
                _cameraServerConfig.CameraServers = new List<CameraServer>();
            }


            // Lists the existing servers. A server whose Type is "LadyBug", or whose description
            // is non-null and contains "ladybug", only ticks the LadyBug box and gets no rows.
            // Because && binds tighter than ||, the null check guards only the Contains test.
            // Every other server gets one row per camera window, showing its StreamIndex.
            foreach (var s in _cameraServerConfig.CameraServers)
            {
                if (s.CameraWindowConfiguration.Description != null && s.CameraWindowConfiguration.Description.Contains("ladybug") || s.Type == "LadyBug")
                {
                    chkLadyBug.Checked = true;
                }
                else
                {

                    foreach (var cw in s.CameraWindowConfiguration.CameraWindows)
                    {
                        if (s.Type != "LadyBug")
                        {
                            var i = cw.StreamIndex;

                            // The row's columns follow lstCameras: ID, Address, Soort, Server.
                            // btnDelete_Click later compares the ID text with StreamIndex.
                            var itm = new ListViewItem(new[] { i.ToString(), s.Address.ToString(), s.Type.ToString(), s.Recoder });

                            lstCameras.Items.Add(itm);
                        }
                    }
                }
            }


            // Created after the list is filled and before Load starts Bonjour discovery, whose
            // callbacks write into it.
            this._devices = new System.Collections.Generic.Dictionary<string, ResolveData>();

            // From here on, checkbox changes count as user actions and add or remove servers.
            _initializing = false;

            // Binds the private instance method named "sync_discovery_callback" by its name.
            // Renaming that method makes CreateDelegate throw ArgumentException at run time; the
            // compiler does not catch it.
            sync_delegate_ = (Sony.CALLALIO.Discovery.ATDCV.CallbackSyncDiscover)Delegate.CreateDelegate(typeof(Sony.CALLALIO.Discovery.ATDCV.CallbackSyncDiscover), this, "sync_discovery_callback");

            adapter_ip_.init();

        }

        /// <summary>
        /// Runs each discovery in turn on the UI thread. DoEvents between the steps lets the
        /// searching window repaint, but each step blocks the form until it finishes, including the
        /// one-second pause after Sony discovery. Progress is set to 10, 30, 75 and 90 after the
        /// steps; the IQeye step sets none.
        /// </summary>
        private void CameraConfig_Load(object sender, EventArgs e)
        {

            _searching.SetLabel("Searching for webcams");
            _searching.Update();
            Application.DoEvents();
            refreshWebCamList();
            _searching.SetProgress(10);

            _searching.SetLabel("Searching for bonjour devices");
            Application.DoEvents();
            SearchForBonjourDevices();
            _searching.SetProgress(30);

            _searching.SetLabel("Searching for IQeyes");
            Application.DoEvents();
            refreshIQeyeList();

            _searching.SetLabel("Searching for Sony");
            Application.DoEvents();
            refreshSony();
            Application.DoEvents();
            System.Threading.Thread.Sleep(1000);
            _searching.SetProgress(75);

            _searching.SetLabel("Searching for prosilicas");
            Application.DoEvents();
            refreshProsilicaList();
            _searching.SetProgress(90);

            _searching.SetLabel("Searching for areconts");
            Application.DoEvents();
            refreshArecont();
            _searching.Hide();
        }

        /// <summary>
        /// Each Sony device found is passed to sync_discovery_callback, which adds its address to
        /// lstSony.
        /// </summary>
        private void refreshSony()
        {
            Sony.CALLALIO.Discovery.ATDCV.SyncDiscover(adapter_ip_, sync_delegate_, cb_param_);
        }

        private void set_error_code(Sony.CALLALIO.CommonDef.CALLALIO_ERROR err)
        {
            MessageBox.Show(err.ToString());
        }

        private string dump_adapter_info(Sony.CALLALIO.Discovery.AdapterProfile profile)
        {
            return profile.ip_addr_.ToString();
        }

        /// <summary>
        /// Returns the device's IP address as text. If reading it throws, the fixed message is
        /// returned instead and is added to lstSony in place of an address.
        /// </summary>
        private string dump_device_info(Sony.CALLALIO.Discovery.DeviceProfile profile)
        {
            var ip = "";

            try
            {
                ip = profile.connect_info_.ip_addr_.ToString();
            }
            catch (Exception)
            {
                return "Error while retrieving device info";
            }

            return ip;

        }

        /// <summary>
        /// Discovery callbacks may arrive on another thread. In that case Invoke calls this method
        /// again on the UI thread, where the else branch adds the item.
        /// </summary>
        private void append_textBox_devices(string content)
        {
            if (lstSony.InvokeRequired)
            {
                lstSony.Invoke(new AppendTextBoxDevices(append_textBox_devices), new object[] { content });
            }
            else
            {
                lstSony.Items.Add(content);
            }
        }

        /// <summary>
        /// Returns false once five devices have been reported and true otherwise; the Sony
        /// discovery receives the return value. Example: the sixth call sees num == 5 and returns
        /// false without listing the device.
        /// </summary>
        private bool sync_discovery_callback(ref Sony.CALLALIO.Discovery.DeviceProfile profile, IntPtr param)
        {
            if (num >= 5)
                return false;

            num++;

            append_textBox_devices(dump_device_info(profile));

            return true;
        }

        #region BonjourCode

        //start bonjour implementation
        public void ServiceFound(Bonjour.DNSSDService sref, DNSSDFlags flags, UInt32 ifIndex, System.String serviceName, System.String regType, System.String domain)
        {
            // Each service found is resolved, and the result arrives in ServiceResolved through
            // _eventManager.
            this._service.Resolve((Bonjour.DNSSDFlags)0, ifIndex, serviceName, regType, domain, _eventManager);
        }

        public void ServiceLost(Bonjour.DNSSDService sref, DNSSDFlags flags, UInt32 ifIndex, System.String serviceName, System.String regType, System.String domain)
        {
            // Lost services are ignored, so entries already in lstBonjour and _devices stay.
            return;
        }

        /// <summary>
        /// Records each host name once, then asks for its A record; QueryAnswered receives the
        /// answer. A host name already in _devices returns before a second query is started. The
        /// query handle is kept in Resolver so that QueryAnswered can stop it.
        /// </summary>
        public void ServiceResolved(DNSSDService sref, DNSSDFlags flags, UInt32 ifIndex, System.String fullName,
                                System.String hostName, UInt16 port, Bonjour.TXTRecord txtRecord)
        {
            ResolveData item = new ResolveData();
            item.InterfaceIndex = ifIndex;
            item.FullName = fullName;
            item.HostName = hostName;
            item.Port = port;
            item.TxtRecord = txtRecord;

            if (_devices.ContainsKey(hostName))
            {
                return;
            }

            _devices.Add(hostName, item);

            try
            {
                item.Resolver = this._service.QueryRecord(0, ifIndex, hostName, Bonjour.DNSSDRRType.kDNSServiceType_A,
                    Bonjour.DNSSDRRClass.kDNSServiceClass_IN, this._eventManager);
            }
            catch (Exception)
            {
                // A failed query shows a message and then calls Application.Exit, which closes the
                // whole application, not just this dialog.
                MessageBox.Show("QueryRecord Failed", "Error");
                Application.Exit();
            }
        }

        /// <summary>
        /// Looks up the device by the name in the answer, then stops and clears its query. It turns
        /// the four A-record bytes into an address and adds a row only for names starting with
        /// "VALVOBEX", "AXIS" or "mx" (case-sensitive).
        /// </summary>
        public void QueryAnswered(DNSSDService service, DNSSDFlags flags, UInt32 ifIndex, System.String fullName,
                                        DNSSDRRType rrtype, DNSSDRRClass rrclass, Object rdata, UInt32 ttl)
        {
            ResolveData result = null;
            this._devices.TryGetValue(fullName, out result);

            result.Resolver.Stop();
            result.Resolver = null;

            // On a little-endian machine, BitConverter and the IPAddress(long) constructor
            // together keep the byte order, so the first rdata byte becomes the first octet.
            var ip = BitConverter.ToUInt32((byte[])rdata, 0);

            var address = new IPAddress(ip);

            var itm = new ListViewItem();
            itm.Text = "";
            // The checks run one after another, so a later match would overwrite an earlier one. A
            // name matching none leaves the text empty and gets no row.
            if (result.FullName.StartsWith("VALVOBEX"))
            {
                itm.Text = "Valvobex";
            }
            if (result.FullName.StartsWith("AXIS"))
            {
                itm.Text = "Axis";
            }
            if (result.FullName.StartsWith("mx"))
            {
                itm.Text = "Mobotix";
            }

            // btnAddBonjour_Click and lstBonjour_DoubleClick read this row back: the kind from
            // Text and the address from SubItems[1].
            if (itm.Text != "")
            {
                itm.SubItems.Add(address.ToString());
                lstBonjour.Items.Add(itm);
            }


        }


        public void OperationFailed(DNSSDService sref, DNSSDError error)
        {
            MessageBox.Show("Operation failed: error code: " + error, "Error");
        }


        /// <summary>
        /// Adds whatever kind the combo shows, including typed text that is not in its list. Kinds
        /// with no branch of their own get the single-window branch of AddCameraToConfig.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddCameraToConfig(txtIP.Text.ToString(), cmbKind.Text.ToString());
        }

        /// <summary>
        /// Matches each selected row to a server by comparing the row's ID text with the
        /// StreamIndex of that server's windows. It removes that whole server and that one row,
        /// then returns. So each click handles only the first match, and returning at once avoids
        /// continuing a foreach over the list it just changed.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem s in lstCameras.SelectedItems)
            {
                foreach (var ser in _cameraServerConfig.CameraServers)
                {
                    foreach (var cw in ser.CameraWindowConfiguration.CameraWindows)
                    {
                        if (s.Text.Equals(cw.StreamIndex.ToString()))
                        {
                            _cameraServerConfig.CameraServers.Remove(ser);
                            lstCameras.Items.Remove(s);
                            return;
                        }
                    }
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.SetNewConfig = true;
            this.Close();
        }

        /// <summary>
        /// Uses the first selected row: its Address subitem as the address and its Text (Valvobex,
        /// Axis or Mobotix) as the kind.
        /// </summary>
        private void btnAddBonjour_Click(object sender, EventArgs e)
        {
            if (lstBonjour.SelectedItems.Count == 0)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstBonjour.SelectedItems[0].SubItems[1].Text, lstBonjour.SelectedItems[0].Text);
        }

        /// <summary>
        /// Does the same as the button, but does nothing when no row is selected.
        /// </summary>
        private void lstBonjour_DoubleClick(object sender, EventArgs e)
        {
            if (lstBonjour.SelectedItems.Count == 0)
                return;
            AddCameraToConfig(lstBonjour.SelectedItems[0].SubItems[1].Text, lstBonjour.SelectedItems[0].Text);
        }

        /// <summary>
        /// The selected item is the sender address that refreshIQeyeList added.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (lstIQeye.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstIQeye.SelectedItem.ToString(), "IQeye");
        }

        private void lstIQeye_DoubleClick(object sender, EventArgs e)
        {
            if (lstIQeye.SelectedItem == null)
                return;
            AddCameraToConfig(lstIQeye.SelectedItem.ToString(), "IQeye");
        }



        /// <summary>
        /// Adds the selected Arecont address the same way btnAddArecont_Click does, but does
        /// nothing when no entry is selected.
        /// </summary>
        private void lstArecont_DoubleClick(object sender, EventArgs e)
        {
            if (lstArecont.SelectedItem == null)
                return;
            AddCameraToConfig(lstArecont.SelectedItem.ToString(), "Arecont");
        }

        /// <summary>
        /// Builds one CameraServer for an address and a kind and stamps the local host name as
        /// Recoder. It adds camera windows according to the kind, appends the server and renumbers
        /// every row. Kind names must match exactly, case included. In the Single Axis, Axis,
        /// Mobotix, Arecont and Sensoray branches, CameraType comes from the combo's current text,
        /// not from the type argument.
        /// </summary>
        private void AddCameraToConfig(string Address, string type)
        {
            CameraServer cs = new CameraServer();
            cs.CameraWindowConfiguration = new CameraWindowConfiguration();

            cs.Address = Address;
            cs.Type = type;
            cs.Recoder = _hostName;

            if (type.Equals("Single Axis"))
            {
                var cw = Core.Models.Types.CameraWindow.CreateSpherical(20, 20, 39, 30, 0, 0, 0, 60, 45, 0, 0, false, false, 0, 0, 0, 0);
                cw.URL = "http://" + cs.Address;
                cw.CameraType = cmbKind.Text.ToString();
                cs.CameraWindowConfiguration.CameraWindows.Add(cw);

            }
            else if (type.Equals("Axis"))
            {
                // Four windows. The fifth CreateSpherical argument steps through 0, 90, 180 and
                // 270, and each window has its own numbered stream path. Example: i = 2 gives the
                // value 180 and ".../mjpg/3/video.mjpg".
                for (int i = 0; i < 4; i++)
                {
                    var cw = Core.Models.Types.CameraWindow.CreateSpherical(20, 20, 39, 30, i * 90, 0, 0, 60, 45, 0, 0, false, false, 0, 0, 0, 0);
                    cw.URL = "http://" + cs.Address + "/mjpg/" + (i + 1) + "/video.mjpg";
                    cw.CameraType = cmbKind.Text.ToString();
                    cs.CameraWindowConfiguration.CameraWindows.Add(cw);
                }
                cs.CameraWindowConfiguration.fps = 0;
            }
            else if (type.Equals("Mobotix"))
            {
                // Two windows, at 0 and 90, that share the same faststream URL.
                for (int i = 0; i < 2; i++)
                {
                    var cw = Core.Models.Types.CameraWindow.CreateSpherical(20, 20, 39, 30, i * 90, 0, 0, 60, 45, 0, 0, false, false, 0, 0, 0, 0);
                    cw.URL = "http://" + cs.Address + "/control/faststream.jpg?stream=full&quality=90";

                    cw.CameraType = cmbKind.Text.ToString();
                    cs.CameraWindowConfiguration.CameraWindows.Add(cw);
                }
                cs.CameraWindowConfiguration.fps = 0;
            }
            else if (type.Equals("Arecont"))
            {
                // Replaces the empty window configuration with the factory's. Each of its windows
                // then gets the address as its URL, with the address also appended to its
                // sensorName.
                cs.CameraWindowConfiguration = CameraConfigurationFactory.CreateArecontConfiguration();
                foreach (var cw in cs.CameraWindowConfiguration.CameraWindows)
                {

                    cw.URL = "http://" + cs.Address;
                    cw.CameraType = cmbKind.Text.ToString();
                    cw.sensorName += cs.Address;
                }
            }
            else if (type.Equals("LadyBug"))
            {


                // Adds no windows; RefillCameras skips LadyBug servers anyway.
                cs.CameraWindowConfiguration.fps = 66;
            }
            else if (type.Equals("Sensoray"))
            {


                // Four windows with no URL, stepping 0 to 270 as in the Axis branch.
                for (int i = 0; i < 4; i++)
                {
                    var cw = Core.Models.Types.CameraWindow.CreateSpherical(20, 20, 39, 30, i * 90, 0, 0, 60, 45, 0, 0, false, false, 0, 0, 0, 0);
                    cw.CameraType = cmbKind.Text.ToString();
                    cs.CameraWindowConfiguration.CameraWindows.Add(cw);
                }
                cs.CameraWindowConfiguration.fps = 0;
            }
            else
            {
                var cw = Core.Models.Types.CameraWindow.CreateSpherical(20, 20, 39, 30, 0, 0, 0, 60, 45, 0, 0, false, false, 0, 0, 0, 0);
                cw.CameraType = type;
                cw.URL = cs.Address;
                cs.CameraWindowConfiguration.CameraWindows.Add(cw);

                if (type.Equals("WebCam"))
                {
                    cs.CameraWindowConfiguration.fps = 333;
                }
            }

            _cameraServerConfig.CameraServers.Add(cs);
            RefillCameras();

        }

        /// <summary>
        /// Numbers the windows of every non-LadyBug server from 0 in list order, writes both
        /// StreamIndex and ID ("CAM n"), and rebuilds the rows. Example: an Axis server with four
        /// windows followed by a Mobotix server gives 0 to 3 and then 4 and 5. LadyBug windows keep
        /// their old numbers.
        /// </summary>
        private void RefillCameras()
        {

            var i = 0;
            lstCameras.Items.Clear();
            foreach (var server in _cameraServerConfig.CameraServers)
            {
                if (!server.Type.Equals("LadyBug"))
                {
                    foreach (var cw in server.CameraWindowConfiguration.CameraWindows)
                    {
                        cw.ID = "CAM " + i;
                        cw.StreamIndex = i++;
                        var itm = new ListViewItem(new[] { cw.StreamIndex.ToString(), server.Address, server.Type, server.Recoder });
                        lstCameras.Items.Add(itm);
                    }
                }
            }
        }



        /// <summary>
        /// Lists DirectShow video input device names in the order they are enumerated. AddWebCam
        /// later stores the selected position, not the name, as the address.
        /// </summary>
        private void refreshWebCamList()
        {
            DsDevice[] devices;
            devices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);

            foreach (DsDevice device in devices)
            {
                lstWebCam.Items.Add(device.Name);
            }
        }


        /// <summary>
        /// Adds a "local" uEye server only if the driver object reports an open camera.
        /// </summary>
        private void GetuEyeCams()
        {
            m_uEye = new global::uEye();
            m_uEye.EnableMessage(4098, this.Handle.ToInt32());
            m_uEye.EnableMessage(4097, this.Handle.ToInt32());
            int num_cameras = 0;
            global::uEye.GetNumberOfCameras(ref num_cameras);

            if (m_uEye.IsOpen())
            {
                global::uEye.SENSORINFO sinfo = new global::uEye.SENSORINFO();
                m_uEye.GetSensorInfo(ref sinfo);
                AddCameraToConfig("local", "uEye");
            }

        }

        private void refreshProsilicaList()
        {

        }

        /// <summary>
        /// Broadcasts the discovery buffer to UDP port 69 and then polls for replies about 50
        /// times, sleeping 20 ms each time, so for roughly one second. Each reply containing
        /// "Arecont_Vision" adds its sender's address. Any exception ends the polling early. The
        /// method then waits another second before closing the socket.
        /// </summary>
        private void refreshArecont()
        {
            var buffer = CreateArecontBroadcastBuffer();

            var socket = SetupArecontSocket();

            var sendingEndpoint = new IPEndPoint(System.Net.IPAddress.Broadcast, 69);

            socket.SendTo(buffer, buffer.Length, SocketFlags.None, sendingEndpoint);

            var i = 0;
            try
            {
                for (; i < 50; i++)
                {
                    if (socket.Available > 0)
                    {
                        byte[] receiveBuffer = new byte[2048];

                        EndPoint receive_point = new IPEndPoint(IPAddress.Any, 0);

                        // Each datagram goes into a fresh 2048-byte buffer, and the whole buffer
                        // is decoded. Unused bytes become NUL characters, which do not affect the
                        // Contains test.
                        socket.ReceiveFrom(receiveBuffer, ref receive_point);

                        ASCIIEncoding enc = new ASCIIEncoding();
                        var request = enc.GetString(receiveBuffer);

                        if (request != null && request.Contains("Arecont_Vision"))
                        {
                            IPEndPoint remote = (IPEndPoint)receive_point;
                            lstArecont.Items.Add(remote.Address.ToString());
                        }
                    }
                    System.Threading.Thread.Sleep(20);
                }

            }
            catch
            {
                Console.WriteLine("Done finding areconts");
            }
            System.Threading.Thread.Sleep(1000);
            socket.Close();

        }

        /// <summary>
        /// A broadcast-enabled UDP socket bound to any local address on a port the OS chooses, so
        /// replies to the broadcast come back to it. ReceiveFrom waits at most 1000 ms.
        /// </summary>
        private static Socket SetupArecontSocket()
        {
            var receiveOtherCamsSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
                                                    ProtocolType.Udp);
            // Timeout for receive call in case no camera not available or eliminating need for threads.
            receiveOtherCamsSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
            receiveOtherCamsSocket.EnableBroadcast = true;

            EndPoint receivingEndPoint = new IPEndPoint(IPAddress.Any, 0);
            receiveOtherCamsSocket.Bind(receivingEndPoint);

            return receiveOtherCamsSocket;
        }

        /// <summary>
        /// Returns the 21 ASCII bytes of "Arecont_Vision-AV2000" followed by one byte of value 1,
        /// making 22 bytes in all.
        /// </summary>
        private static byte[] CreateArecontBroadcastBuffer()
        {
            byte[] buffer = Encoding.ASCII.GetBytes("Arecont_Vision-AV2000");

            IList<byte> byteList = new List<byte>();
            foreach (var b in buffer)
            {
                byteList.Add(b);
            }
            byteList.Add(1);

            buffer = byteList.ToArray();
            return buffer;
        }

        /// <summary>
        /// Listens on UDP port 43283 and sends four 8-byte broadcasts from port 43282. It then
        /// reads replies until a receive fails, usually because of the 1000 ms timeout, and adds
        /// each sender's address to lstIQeye. The binds on these fixed ports come before the try,
        /// so a port already in use throws out of this method.
        /// </summary>
        private void refreshIQeyeList()
        {
            var receiveOtherCamsSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
                                                    ProtocolType.Udp);
            // Timeout for receive call in case no camera not available or eliminating need for threads.
            receiveOtherCamsSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);

            var receivingEndPoint = new IPEndPoint(IPAddress.Any, 43283);
            receiveOtherCamsSocket.Bind(receivingEndPoint);
            EndPoint receivingEndPoint2 = receivingEndPoint;

            var broadcastSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            // A datagram socket may only be connected to the broadcast address with this option.
            broadcastSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Broadcast, true);
            broadcastSocket.Bind(new IPEndPoint(IPAddress.Any, 43282));
            broadcastSocket.Connect(new IPEndPoint(IPAddress.Broadcast, 43282));

            var getInfoBroadCast = new byte[8];
            getInfoBroadCast[0] = 0x01;
            getInfoBroadCast[1] = 0x01;
            getInfoBroadCast[2] = 0x00;
            getInfoBroadCast[3] = 0x00;
            getInfoBroadCast[4] = 0x00;
            getInfoBroadCast[5] = 0x3f;
            getInfoBroadCast[6] = 0x00;
            getInfoBroadCast[7] = 0x00;
            broadcastSocket.Send(getInfoBroadCast);

            getInfoBroadCast[0] = 0x01;
            getInfoBroadCast[1] = 0x01;
            getInfoBroadCast[2] = 0x00;
            getInfoBroadCast[3] = 0x00;
            getInfoBroadCast[4] = 0x40;
            getInfoBroadCast[5] = 0x7f;
            getInfoBroadCast[6] = 0x00;
            getInfoBroadCast[7] = 0x00;
            broadcastSocket.Send(getInfoBroadCast);

            getInfoBroadCast[0] = 0x01;
            getInfoBroadCast[1] = 0x01;
            getInfoBroadCast[2] = 0x00;
            getInfoBroadCast[3] = 0x00;
            getInfoBroadCast[4] = 0x80;
            getInfoBroadCast[5] = 0xbf;
            getInfoBroadCast[6] = 0x00;
            getInfoBroadCast[7] = 0x00;
            broadcastSocket.Send(getInfoBroadCast);

            getInfoBroadCast[0] = 0x01;
            getInfoBroadCast[1] = 0x01;
            getInfoBroadCast[2] = 0x00;
            getInfoBroadCast[3] = 0x00;
            getInfoBroadCast[4] = 0xc0;
            getInfoBroadCast[5] = 0xff;
            getInfoBroadCast[6] = 0x00;
            getInfoBroadCast[7] = 0x00;
            broadcastSocket.Send(getInfoBroadCast);


            // Replies are read into 169 bytes. A longer datagram makes ReceiveFrom throw, which
            // ends the loop just as a timeout does.
            var receiveBuffer = new byte[169];

            var i = 0;
            try
            {
                while (receiveOtherCamsSocket.ReceiveFrom(receiveBuffer, ref receivingEndPoint2) > 0)
                {
                    var macBuffer = new byte[6];
                    var sSerial = "Unknown";
                    var sType = "Unknown";
                    var sVersion = "Unknown";

                    Buffer.BlockCopy(receiveBuffer, 8, macBuffer, 0, 6);

                    // Three passes each scan forward from index for the two-byte marker. At each
                    // match up to 32 bytes are read as text: the first is the serial, the second
                    // the type, and the third is read but not kept. index then moves past that
                    // text so the next pass finds the next marker. If a pass finds no marker,
                    // index stays where it was.
                    int index = 0;
                    int offset;

                    //parse Result
                    for (offset = 0; offset < 3; offset++)
                    {
                        //Find Offset
                        for (i = index; i < receiveBuffer.Length - 2; i++)
                        {
                            if (receiveBuffer[i] == 0x49 && receiveBuffer[i + 1] == 0x51)
                            {
                                //Found Offset break out of loop
                                switch (offset)
                                {
                                    case 0:
                                        sSerial = AsciiBytesToString(receiveBuffer, i, 32);
                                        index = i + sSerial.Length;
                                        break;
                                    case 1:
                                        sType = AsciiBytesToString(receiveBuffer, i, 32);
                                        index = i + sType.Length;
                                        break;
                                    case 2:
                                        var sMAC = AsciiBytesToString(receiveBuffer, i, 32);
                                        index = i + sVersion.Length;
                                        break;
                                }
                                break;
                            }
                        }
                    }
                    //Find version
                    for (i = index; i < receiveBuffer.Length - 2; i++)
                    {
                        // Every match overwrites sVersion, so the last one in the buffer wins.
                        if (receiveBuffer[i] == 0x56 && receiveBuffer[i + 1] == 0x65)
                        {
                            sVersion = AsciiBytesToString(receiveBuffer, i, 32);
                        }
                    }

                    // The parsed fields only go to the console; the list gets just the sender's
                    // address.
                    Console.WriteLine("received: name = {0}, type = {1}, firmware = {2}  from: {3}", sSerial, sType, sVersion, receivingEndPoint2.ToString());
                    IPEndPoint remote = (IPEndPoint)receivingEndPoint2;
                    lstIQeye.Items.Add(remote.Address.ToString());
                }
            }
            catch
            {
            }

            broadcastSocket.Close();
            receiveOtherCamsSocket.Close();

        }

        /// <summary>
        /// Returns the text from offset up to the first zero byte, or maxLength bytes if there is
        /// none. Example: 'A', 'B', 0 at offset gives "AB". The caller must leave maxLength bytes
        /// after offset. Otherwise indexing throws, and in refreshIQeyeList that lands in the catch
        /// and ends the receive loop.
        /// </summary>
        private String AsciiBytesToString(byte[] buffer, int offset, int maxLength)
        {
            var end = offset + maxLength;
            for (var i = offset; i < end; i++)
            {
                if (buffer[i] == 0)
                {
                    return System.Text.ASCIIEncoding.ASCII.GetString(buffer, offset, i - offset);
                }
            }
            return System.Text.ASCIIEncoding.ASCII.GetString(buffer, offset, maxLength);
        }




        /// <summary>
        /// Adds the selected Prosilica entry as a one-window server.
        /// </summary>
        private void btnAddProsilica_Click(object sender, EventArgs e)
        {
            if (lstProsilica.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstProsilica.SelectedItem.ToString(), "Prosilica");
        }

        private void lstProsilica_DoubleClick(object sender, EventArgs e)
        {
            if (lstProsilica.SelectedItem == null)
                return;
            AddCameraToConfig(lstProsilica.SelectedItem.ToString(), "Prosilica");
        }

        private void lstWebCam_DoubleClick(object sender, EventArgs e)
        {
            if (lstWebCam.SelectedItem == null)
                return;
            AddWebCam();
        }

        private void btnAddWebCam_Click(object sender, EventArgs e)
        {
            if (lstWebCam.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddWebCam();
        }

        private void btnAddArecont_Click(object sender, EventArgs e)
        {
            if (lstArecont.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstArecont.SelectedItem.ToString(), "Arecont");
        }

        /// <summary>
        /// Stores the selected list position as text, for example "0" for the first device, as the
        /// WebCam address, whatever the device's name is.
        /// </summary>
        private void AddWebCam()
        {
            var si = lstWebCam.SelectedItem.ToString();
            if (si == "USB2.0 ATV")
            {
                AddCameraToConfig(lstWebCam.SelectedIndex.ToString(), "WebCam");
                return;
            }

            AddCameraToConfig(lstWebCam.SelectedIndex.ToString(), "WebCam");
        }

        /// <summary>
        /// Ticking the box adds a LadyBug server whose address is the webcam list's selected index,
        /// or "-1" if no webcam is selected. Unticking removes only the first LadyBug server, and
        /// the break stops the foreach right after it changes the list. The rows are not rebuilt,
        /// because LadyBug servers have none.
        /// </summary>
        private void chkLadyBug_CheckedChanged(object sender, EventArgs e)
        {
            if (_initializing) return;
            if (chkLadyBug.Checked)
            {
                AddCameraToConfig(lstWebCam.SelectedIndex.ToString(), "LadyBug");
            }
            else
            {
                foreach (var s in this._cameraServerConfig.CameraServers)
                {
                    if (s.Type == "LadyBug")
                    {
                        _cameraServerConfig.CameraServers.Remove(s);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Ticking the box adds one "USB" server with four windows. Unticking removes every
        /// Sensoray server, looping over a ToArray copy so that removing inside the loop is
        /// allowed.
        /// </summary>
        private void chkSensoray_CheckedChanged(object sender, EventArgs e)
        {
            if (this._initializing) return;
            if (this.chkSensoray.Checked)
            {
                AddCameraToConfig("USB", "Sensoray");
            }
            else
            {
                foreach (var s in this._cameraServerConfig.CameraServers.ToArray())
                {
                    if (s.Type == "Sensoray")
                    {
                        _cameraServerConfig.CameraServers.Remove(s);
                    }
                }
            }
        }

        private void chkXenics_CheckedChanged(object sender, EventArgs e)
        {
            if (this._initializing) return;
            if (this.chkXenics.Checked)
            {
                int num;
                if (int.TryParse(this.txtNrXenics.Text, out num))
                {
                    for (int i = 0; i < num; i++)
                    {
                        AddCameraToConfig("cam://" + i, "Xenics");
                    }
                }
                else
                {
                    MessageBox.Show("Xenics aantal is geen nummer!");
                }
            }
            else
            {
                foreach (var s in this._cameraServerConfig.CameraServers.ToArray())
                {
                    if (s.Type == "Xenics")
                    {
                        _cameraServerConfig.CameraServers.Remove(s);
                    }
                }
                RefillCameras();
            }
        }

        /// <summary>
        /// The RTSP text is used unchanged as the window URL, even when it is empty.
        /// </summary>
        private void btnRTSP_Click(object sender, EventArgs e)
        {
            AddCameraToConfig(txtRTSPUrl.Text, "RTSP");
        }

        /// <summary>
        /// The selected item is the address text from Sony discovery.
        /// </summary>
        private void btnSony_Click(object sender, EventArgs e)
        {
            if (lstSony.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstSony.SelectedItem.ToString(), "Sony");

        }

        /// <summary>
        /// Unlike the other list double-click handlers, this one shows a message when nothing is
        /// selected.
        /// </summary>
        private void lstSony_DoubleClick(object sender, EventArgs e)
        {
            if (lstSony.SelectedItem == null)
            {
                MessageBox.Show("No camera selected");
                return;
            }
            AddCameraToConfig(lstSony.SelectedItem.ToString(), "Sony");

        }

        #endregion

    }
}
