/*
 * Edits a StartupSettings object through the form's controls. Load copies each setting into its
 * control, and each control's event handler writes edits back at once, so Settings always holds
 * the latest valid input. Callers can assign Settings before showing the dialog to preset it, then
 * read it after the dialog closes.
 */
using System;
using System.Windows.Forms;

using System.IO.Ports;
using Core.Utils.Types;
using Core.Views.Interfaces;

namespace BaseApplication
{
  /// <summary>
  /// Dialog to configure the telviren startup settings.
  /// </summary>
  public partial class StartupConfigDialog : Form
  {
    private string[] ports = null;

    /// <summary>
    /// Constructor
    /// </summary>
    public StartupConfigDialog()
    {
      InitializeComponent();

      // This default object is what Load reads, unless a caller assigns Settings before the form
      // loads.
      this.Settings = new StartupSettings();

      ports = SerialPort.GetPortNames();
      this.cmbPorts.DataSource = ports;

      this.Load += StartupConfigDialog_Load;
      // Pressing Enter triggers the OK button without leaving the address fields, so their Leave
      // handlers are run here to store the typed text.
      this.FormClosing += (s, e) =>
      {
        if (this.DialogResult == DialogResult.OK)
        {
          ipStreamServer_Leave(this, EventArgs.Empty);
          txtBroadcast_Leave(this, EventArgs.Empty);
        }
      };
    }

    /// <summary>
    /// Load event to load all control states with configuration default values.
    /// </summary>
    void StartupConfigDialog_Load(object sender, EventArgs e)
    {
      // Setting Checked or Text here raises the same change handlers that the user's edits raise,
      // which write the loaded values back into Settings unchanged.
      this.txtServreConfigurationFile.Text = Settings.ServerSettingsFile;
      this.chkUseServerSettings.Checked = Settings.UseStartupSettingsFiles;
      this.chkStartStreaming.Checked = Settings.UseStartupStreaming;
      this.ipStreamServer.Text = Settings.StreamServerAddress;

      this.chkStartBroadcast.Checked = Settings.UseStartupBroadcast;
      this.txtBroadcast.Text = Settings.BroadcastServerAddress;

      // Assigning Text selects the matching port if it is in the list; otherwise the combo box
      // just shows the text.
      this.cmbPorts.Text = Settings.GPSPort;
      this.txtGPSRate.Text = Settings.BaudRate.ToString();

      this.tbLatitude.Text = Settings.Latitude.ToString();
      this.tbLongitude.Text = Settings.Longitude.ToString();

      this.tbRecordingPath.Text = Settings.RecordingPath;
      this.chkShowRecorder.Checked = Settings.ShowRecorder;

      // The stored mode is read into a local variable before binding, because binding the list can
      // raise cmbViews_SelectedIndexChanged and overwrite Settings.DefaultViewMode with the first
      // enum value. Null falls back to SINGLE_CAM.
      String defaultViewMode = Settings.DefaultViewMode == null ? RenderMode.SINGLE_CAM.ToString() : Settings.DefaultViewMode;

      cmbViews.DataSource = Enum.GetValues(typeof(RenderMode));
      // Items are matched by enum name; if no name matches, the selection that binding chose
      // stays.
      foreach (var item in cmbViews.Items)
      {
        if (item.ToString().Equals(defaultViewMode))
          cmbViews.SelectedItem = item;
      }

      this.chbUseDefaultRecordingSummary.Checked = Settings.UseDefaultRecordingSummaryConfiguration;
      // The designer creates this box disabled, so the Checked assignment above is ignored by its
      // handler and opens no summary form; enabling it only now lets later user clicks through.
      this.chbUseDefaultRecordingSummary.Enabled = true;
    }

    /// <summary>
    /// Opens a form to select a file to use.
    /// </summary>
    private void btBrowseServerConfiguration_Click(object sender, EventArgs e)
    {
      OpenFileDialog od = new OpenFileDialog();
      od.Filter = "Telviren setup files|*.hsf";

      if (od.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        Settings.ServerSettingsFile = od.FileName;
        this.txtServreConfigurationFile.Text = od.FileName;
      }
    }

    private void btBrowseCameraConfigurationFile_Click(object sender, EventArgs e)
    {
      OpenFileDialog od = new OpenFileDialog();

      if (od.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        Settings.CameraSettingsFile = od.FileName;
      }
    }

    /// <summary>
    /// Change event for use server settings option.
    /// </summary>
    private void chkUseServerSettings_CheckedChanged(object sender, EventArgs e)
    {
      Settings.UseStartupSettingsFiles = chkUseServerSettings.Checked;
    }

    /// <summary>
    /// Change event for start stream option.
    /// </summary>
    private void chkStartStreaming_CheckedChanged(object sender, EventArgs e)
    {
      Settings.UseStartupStreaming = chkStartStreaming.Checked;
    }

    /// <summary>
    /// Leave event for stream server address.
    /// </summary>
    private void ipStreamServer_Leave(object sender, EventArgs e)
    {
      // Addresses are stored on Leave, and again when the dialog closes with OK.
      Settings.StreamServerAddress = ipStreamServer.Text;
    }

    /// <summary>
    /// Change event for start broadpast option.
    /// </summary>
    private void chkStartBroadcast_CheckedChanged(object sender, EventArgs e)
    {
      Settings.UseStartupBroadcast = chkStartBroadcast.Checked;
    }

    /// <summary>
    /// Leave event for broadpast server address.
    /// </summary>
    private void txtBroadcast_Leave(object sender, EventArgs e)
    {
      Settings.BroadcastServerAddress = txtBroadcast.Text;
    }

    /// <summary>
    /// Leave event for GPS communications rate.
    /// </summary>
    private void txtGPSRate_Leave(object sender, EventArgs e)
    {
      int result;
      // For example, "9600" stores 9600, while "96k" shows the message and keeps the previous
      // BaudRate.
      if (!Int32.TryParse(txtGPSRate.Text, out result))
      {
        MessageBox.Show("Invalid Baud rate");
        return;
      }

      Settings.BaudRate = result;
    }

    /// <summary>
    /// Selection change event for communications port.
    /// </summary>
    private void cmbPorts_SelectedIndexChanged(object sender, EventArgs e)
    {
      // SelectedItem is null when there are no ports or no list item is selected; GPSPort then
      // keeps its value.
      if (cmbPorts.SelectedItem != null)
      {
        Settings.GPSPort = cmbPorts.SelectedItem.ToString();
      }
    }

    private void chbUseDefaultRecordingSummary_CheckedChanged(object sender, EventArgs e)
    {
      if (chbUseDefaultRecordingSummary.Enabled)
      {
        if (chbUseDefaultRecordingSummary.Checked)
        {
          // Checking the box opens the summary form with the current configuration. On cancel,
          // unchecking re-enters this handler with Checked false, so the flag below ends up false
          // and the stored configuration is kept.
          FrmRecordingSummary frmRecordingSummary = new FrmRecordingSummary(null, null);
          frmRecordingSummary.RecordingSummaryConfig = Settings.DefaultRecordingSummaryConfiguration;
          if (frmRecordingSummary.ShowDialog() == DialogResult.OK)
            Settings.DefaultRecordingSummaryConfiguration = frmRecordingSummary.RecordingSummaryConfig;
          else
            chbUseDefaultRecordingSummary.Checked = false;
        }

        Settings.UseDefaultRecordingSummaryConfiguration = chbUseDefaultRecordingSummary.Checked;
      }
    }

    private void tbLongitude_Leave(object sender, EventArgs e)
    {
      double longitude;
      // Parsing follows the current culture's decimal separator; invalid text leaves the previous
      // value in Settings.
      if (!double.TryParse(tbLongitude.Text, out longitude))
      {
        MessageBox.Show("Invalid longitude");
        return;
      }

      Settings.Longitude = longitude;
    }

    private void tbLatitude_Leave(object sender, EventArgs e)
    {
      double latitude;
      if (!double.TryParse(tbLatitude.Text, out latitude))
      {
        MessageBox.Show("Invalid latitude");
        return;
      }

      Settings.Latitude = latitude;
    }

    private void chkShowRecorder_CheckedChanged(object sender, EventArgs e)
    {
      Settings.ShowRecorder = chkShowRecorder.Checked;
    }

    private void cmbViews_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Stores the enum name, which Load matches against item names when the dialog is opened
      // again.
      Settings.DefaultViewMode = cmbViews.SelectedValue.ToString();
    }

    /// <summary>
    /// Startup Settings defined by the user.
    /// </summary>
    public StartupSettings Settings { get; set; }
  }
}
