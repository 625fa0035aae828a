/*
 * Drives recording from on-screen buttons and from the digital inputs of a VM110 board, sending
 * commands through a StorageServerClient and showing the server's recording mode on the buttons
 * and board outputs. The constructor connects to the server first, so the board callback and the
 * Load handler both find a client. Mode events from the server arrive in SetRecordingMode, which
 * keeps a reduced local mode (Stopped, LiveStream or Running) that the start/stop button reads. A
 * recording summary, picked in a dialog or set as the default, is sent to the server when a new
 * recording starts. Marks carry the last GPS fix and the selected icon.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

using log4net;
using Ninject;
using Ninject.Modules;

using Core.Storage;
using Core.Utils.Types;
using Core.Utils.IO;
using Core.Utils.UserControls;

namespace Core.Visualizers.Recorder
{
  public partial class RecorderControl : UserControl
  {

    /// <summary>
    /// Starts as a directory handed to the summary dialog; after the dialog is confirmed it holds
    /// the chosen file's full path, which is passed to the dialog the next time.
    /// </summary>
    private string _lastRecordingSummaryFile = @"c:\data\";
    private readonly string _defaultRecordingFileName = "defaultRecordingSummary";

    private StorageClient _storageClient;
    private RecordingMode _recordingMode;

    /// <summary>
    /// Latest GPS fix from the server, null until the first one arrives; btnMark_Click sends it as
    /// it stands.
    /// </summary>
    private SerializebleGPSInfo _lastInfo;

    private VM110 _board;
    private string _selectedIcon;

    /// <summary>
    /// Holds a file name only, without a directory; CopyRecordingSummary joins it to the current
    /// recording's folder.
    /// </summary>
    private string _recordingSummaryFileName;
    private RecordingSummaryConfiguration _recordingSummary;
    

    public RecorderControl()
    {

      if (log.IsDebugEnabled)
      {
        log.Debug("Constructor");
      }

      InitializeComponent();
      _recordingMode = RecordingMode.Stopped;

      btnMark.Enabled = true;

      // The client must exist before the board callback or the Load handler can run, because both
      // call into it.
      ConnectToServer();

      try
      {
        // If the board cannot be created, _board stays null and every later board call is skipped.
        _board = new VM110();
      }
      catch (Exception e)
      {
      }
      
      if (_board != null)
      {
        _board.SetDigitalIOChangeCallback(new VM110.DigitalIOChange(HandleButtons));
      }

      if (_board != null)
      {
        _board.StartScanning();
      }

      if ((_board != null) && _board.IsConnected)
      {
        // 9 is the same output value SetRecordingMode writes for the stopped state, which matches
        // the initial mode set above.
        _board.SetDigitalOutputs(9);
      }

      iconPanel.IconSelected += new IconPanel.IconSelectDelegate(iconPanel_IconSelected);
      // Icons come from an Icons folder next to the executable; trimming the trailing separator
      // first avoids a doubled one, e.g. C:\app\ becomes C:\app\Icons.
      iconPanel.GetIcons(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "Icons", null);
      Console.WriteLine(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + "Icons");
    }

    public void SetDefaultRecordingSummary(RecordingSummaryConfiguration defaultRecordingSummary)
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("SetDefaultRecordingSummary");
      }

      // A null argument is ignored, so any summary already chosen is kept.
      if(defaultRecordingSummary != null)
      {
        _recordingSummaryFileName = _defaultRecordingFileName + RecordingSummary.FileExtension;
        _recordingSummary = defaultRecordingSummary;
      }
    }

    public void SetRecordingPath(string recordingPath)
    {
      if (!String.IsNullOrEmpty(recordingPath))
      {
        _storageClient.SetRecordingPath(recordingPath);
      }
    }

    #region Event Callbacks

    void iconPanel_IconSelected(object sender, string iconFile)
    {

      if (log.IsDebugEnabled)
      {
        log.Debug("iconPanel_IconSelected");
      }

      // Only the file name is kept, and that is what marks and event markers send.
      _selectedIcon = Path.GetFileName(iconFile);
    }

    #endregion

    private void ConnectToServer()
    {

      if (log.IsDebugEnabled)
      {
        log.Debug("ConnectToServer");
      }

      _storageClient = new StorageServerClient();

      // Mode changes update the buttons and board outputs, while GPS updates only refresh
      // _lastInfo.
      _storageClient.RecordingModeEvent += SetRecordingMode;
      ((StorageServerClient)_storageClient).NewGPSEvent += HandleGPSInfo;

      _storageClient.RegisterViewer();
    }

    public void Close()
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("Close");
      }


      _storageClient.Close();
      if(_board != null)
      {
        _board.StopScanning();
      }
    }

    private void HandleButtons(int value)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("HandleButtons");
      }

      // Each input bit is tested separately and acts when it reads zero, so one value can trigger
      // several actions in the order start/pause, mark, stop; e.g. value 6 (binary 110) has only
      // bit 1 clear and just stops, while 0 starts or pauses, marks, then stops.
      if((value & 2) == 0)
      {
        // Asks the server for its mode instead of reading _recordingMode, so a live stream or a
        // stopped state starts a recording and any other state pauses.
        RecordingMode mode = _storageClient.GetRecordingMode();

        if (mode == RecordingMode.LiveStream || mode == RecordingMode.Stopped)
        {
          StartRecording();
        }
        else
        {
          _storageClient.PauseRecording();
        }
      }

      if((value & 4) == 0)
      {
        _storageClient.SetEventMarker(_selectedIcon);
      }

      if((value & 1) == 0)
      {
        _storageClient.StopRecording();
      }
    }

    private void StartRecording()
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("StartRecording");
      }

      string avgSpeeds = "";
      if(_recordingSummary != null)
      {
        avgSpeeds = _recordingSummary.FilePrefix;
      }

      // Without a summary, an empty prefix is sent.
      _storageClient.StartRecording(avgSpeeds);
    }

    #region Commands

    private void btnStartStopRecording_Click(object sender, EventArgs e)
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("btnStartStopRecording_Click");
      }

      // _recordingMode only takes the values Stopped, LiveStream or Running, so this branch stops
      // both a live stream and a recording.
      if (_recordingMode == RecordingMode.Stopped)
      {
        StartRecording();
      }
      else
      {
        _storageClient.StopRecording();
      }
    }

    private void CopyRecordingSummary(string RecordingPath)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("CopyRecordingSummary");
      }

      // Does nothing until both a summary and its file name are set, either by the dialog or by
      // SetDefaultRecordingSummary.
      if (_recordingSummary != null && _recordingSummaryFileName != null)
      {
        _storageClient.SendSaveRecordingSummary(Path.Combine(RecordingPath, _recordingSummaryFileName), _recordingSummary);
      }
    }

    private void HandleGPSInfo(object o)
    {

      // Other payload types are ignored, and the previous fix stays in place.
      if(o is SerializebleGPSInfo)
      {
        _lastInfo = o as SerializebleGPSInfo;
      }
    }

    private void HandleGrabberStatus(object o)
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("HandleGrabberStatus");
      }

      GrabberStatus status = o as GrabberStatus;
      // Invoke runs the update on the label's UI thread; the checks skip the update when the label
      // is disposed or its handle has not been created.
      if(!lblFPS.IsDisposed && lblFPS.Created)
      {
        lblFPS.Invoke((MethodInvoker)(() =>
          {
            lblFPS.Text = "Cam " + status.camID + "\n" + status.fps + " fps";
          }
        ));
      }
    }

    public void SetRecordingMode(object o)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("SetRecordingMode");
      }

      // Unwraps the event payload and passes its mode to the typed overload.
      SetRecordingMode(((SetRecordingMode)o).mode);
    }

    public void SetRecordingMode(RecordingMode mode)
    {
      // Every UI change goes through Invoke, so this method can be called from threads other than
      // the UI thread; Playback is handled the same way as a live stream.
      switch (mode)
      {
        case RecordingMode.Playback:
        case RecordingMode.LiveStream:
          _recordingMode = RecordingMode.LiveStream;
          btnStartStopRecording.Invoke((MethodInvoker)(() =>
          {
            btnStartStopRecording.BackColor = Color.Orange;
          }
          ));

          btnMark.Invoke((MethodInvoker)(() =>
          {
            btnMark.Enabled = false;
          }
          ));

          if(_board != null)
          {
            _board.BlinkDigitalOutputs(18);
          }
          break;
        case RecordingMode.Running:
        case RecordingMode.Paused:
        case RecordingMode.SaveHighDef:
        case RecordingMode.Error:
          btnStartStopRecording.Invoke((MethodInvoker)(() =>
          {
            btnStartStopRecording.BackColor = Color.Red;
            btnStartStopRecording.Text = "Stop";
          }
          ));

          btnMark.Invoke((MethodInvoker)(() =>
          {
            btnMark.Enabled = true;
          }
          ));

          // A recording just started gets the summary, saved into its folder by the server.
          if (mode == RecordingMode.Running && _recordingMode != RecordingMode.Running)
          {
            CopyRecordingSummary(_storageClient.GetCurrentRecordingPath());
          }
          
          // Paused, SaveHighDef and Error also store Running here, so resuming from a pause does
          // not send the summary again; e.g. going from Stopped to Running sends it, while Running
          // to Paused to Running does not.
          _recordingMode = RecordingMode.Running;

          if(_board != null)
          {
            _board.SetDigitalOutputs(18);
          }
          break;
        case RecordingMode.Stopped:
        case RecordingMode.WaitingForRecording:
          btnStartStopRecording.Invoke((MethodInvoker)(() =>
          {
            btnStartStopRecording.BackColor = Color.Lime;
            btnStartStopRecording.Text = "Start";
          }
          ));

          btnMark.Invoke((MethodInvoker)(() =>
          {
            btnMark.Enabled = false;
          }
          ));

          // WaitingForRecording also counts as stopped, so the next button press starts a
          // recording.
          _recordingMode = RecordingMode.Stopped;

          if(_board != null)
          {
            _board.SetDigitalOutputs(9);
          }
          break;
        default:
          break;
      }

    }

    public void HandleRecordingList(RecordingList lst)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("HandleRecordingList");
      }

      OpenRecording openRecording = new OpenRecording();
      foreach (string path in lst.recordings)
      {
        openRecording.AddDirToList(path);
      }

      // The dialog is modal, and the selection is opened only if the user confirmed it.
      openRecording.ShowDialog();
      if (openRecording._Ok)
      {
        _storageClient.OpenRecording(openRecording.GetSelectedRecording(), true, true);
      }
    }

    private void btnViewLive_Click(object sender, EventArgs e)
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("btnViewLive_Click");
      }

      // The camera configuration is sent before the live stream is opened.
      _storageClient.SendCameraServerConfig();
      _storageClient.OpenLiveStream();
    }
    

    private void btnRecording_Click(object sender, EventArgs e)
    {
      if(log.IsDebugEnabled)
      {
        log.Debug("btnRecording_Click");
      }

      string curRecording = _storageClient.GetCurrentRecording();
      RecordingList lst = _storageClient.GetRecordingList(false);
      // Nothing is shown when the server returns no list.
      if(lst != null)
      {
        HandleRecordingList(lst);    
      }
    }

    private void btnMark_Click(object sender, EventArgs e)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("btnMark_Click");
      }

      SerializebleMarkInfo info = new SerializebleMarkInfo();
      info.gpsMarker = _lastInfo;
      // Either field can be null if no GPS fix has arrived yet or no icon has been chosen.
      info.iconName = _selectedIcon;

      _storageClient.SendMessage(info);
    }

    #endregion

    private void bAddRecordingSummary_Click(object sender, EventArgs e)
    {
      if (log.IsDebugEnabled)
      {
        log.Debug("bAddRecordingSummary_Click");
      }

      FrmRecordingSummary recordingSummary = new FrmRecordingSummary(_recordingSummary, _lastRecordingSummaryFile);
      // Cancelling the dialog leaves the previous summary, file and name as they were.
      if (recordingSummary.ShowDialog() == DialogResult.OK)
      {
        _lastRecordingSummaryFile = recordingSummary.FileName;
        _recordingSummary = recordingSummary.RecordingSummaryConfig;
        _recordingSummaryFileName = Path.GetFileName(_lastRecordingSummaryFile);
      }
    }

    private void RecorderControl_Load(object sender, EventArgs e)
    {
      try
      {
        // Brings the buttons and board outputs in line with the server's current mode when the
        // control loads; if this throws, the control keeps its initial stopped appearance.
        RecordingMode mode = _storageClient.GetRecordingMode();
        SetRecordingMode(mode);
      }
      catch (Exception ex)
      {
        
      }
    }

    private static ILog log = LogManager.GetLogger(typeof(RecorderControl));
  }
}
