/*
 * A dialog that uploads the recording loaded in an AlsaLia controller's display to a web server.
 * The constructor fills the server, recording type, quality and distance choices and suggests
 * names from the controller's current file. A click on Upload copies these choices into a Manager
 * and subscribes to its log and progress callbacks before calling Upload. The form stays disabled
 * from the start of the upload until Upload returns or throws.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using BaseApplication.Properties;
using Core.Displays.Interfaces;
using Core.Utils.Frame;
using Core.Controllers.AlsaLia;



namespace BaseApplication
{
  public partial class UploadFile : Form
  {
    /// <summary>
    /// Kept from construction and read again on each click, so the display used for the upload is
    /// the one present at click time.
    /// </summary>
    private AlsaLia _controller;

    private static log4net.ILog log = log4net.LogManager.GetLogger(typeof(UploadFile));

    public UploadFile(AlsaLia controller)
    {
      InitializeComponent();

      // The server comes from the settings; the fixed addresses of the designer's list are not offered.
      cmbWebserverUrl.Items.Clear();
      cmbWebserverUrl.Items.Add(Settings.Default.UPLOAD_WEBSERVER);
      cmbWebserverUrl.Text = Settings.Default.UPLOAD_WEBSERVER;

      cmbRecordingType.Items.Clear();
      // The list shows each type's Description, and the click handler maps the chosen text back
      // with GetByDescription, so both must use the same strings.
      foreach (Manager.TypeOfRecording type in Manager.TypeOfRecording.Types)
        cmbRecordingType.Items.Add(type.Description);

      _controller = controller;

      if ((_controller.Display != null) && (_controller.Display.GetType() == typeof(IPlayerControl)))
      {
        cmbRecordingType.Text = Manager.TypeOfRecording.INFRARED.ToString();
        cmbExportFormat.Text = "Best quality";
          cmbSkip.Text = "1 meter";
      }
      else
      {
        cmbRecordingType.Text = Manager.TypeOfRecording.PANORAMIC.ToString();
        cmbExportFormat.Text = "Best quality";
        cmbSkip.Text = "5 meter";
      }

      // set information when we have a controller with a display and a file open
      if (_controller.Display != null && _controller.CurrentFile != null)
      {
        // The name suggestions only run when a file is open, since they are based on the
        // controller's current file.
        txtProjectName.Text = Manager.SuggestProjectName(_controller.CurrentFile);
        // Runs after the project name line because the file name suggestion takes that project
        // name as input.
        txtFilename.Text = Manager.SuggestFileName(_controller.CurrentFile, txtProjectName.Text);
      }
    }

    /// <summary>
    /// Handler for the uploader's log callback; it prefixes the current local time, sends the line
    /// to log4net at debug level when that is enabled, appends it to the text box and scrolls to
    /// the end.
    /// </summary>
    private void LogMessage(string message)
    {
      message = "["+ DateTime.Now+ "]" + message;

      if (log.IsDebugEnabled)
        log.Debug(message);

      txtLog.Text += message + "\r\n";
      txtLog.SelectionStart = txtLog.Text.Length;
      txtLog.ScrollToCaret();
    }

    private void ProgressChanged(string action, double totalcount, double currentcount)
    {
      // Both counts are truncated to int, e.g. totalcount 200.7 and currentcount 50.9 give Maximum
      // 200 and Value 50.
      progressBar.Maximum = (int)totalcount;
      int value = (int)currentcount;
      if (progressBar.Value != value)
      {
        progressBar.Value = value;
        // Reached only when the value changes; DoEvents handles pending window messages so the bar
        // and log repaint during the callback.
        System.Windows.Forms.Application.DoEvents();
      }
    }

    private void btnUpload_Click(object sender, EventArgs e)
    {
      IPlayerControl display = _controller.Display;

      // With no display there is nothing to upload, so the dialog reports it and closes.
      if (display == null)
      {
        MessageBox.Show("No movie was loaded, could not upload to the website!", "No movie loaded", MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
        Close();
        return;
      }

      Cursor.Current = Cursors.WaitCursor;
      // Disabling the form keeps a second click from starting another upload while this one runs.
      Enabled = false;
      txtLog.Text = "";

      try
      {
        Manager uploader = new Manager();
        if (cmbSkip.SelectedIndex != 0) // 0 skip means 0 meter, save all
        {
          // The distance is the text before the first space, e.g. "2,5 meter" gives "2,5", which
          // becomes "2.5" and parses as 2.5 in the invariant culture.
          string distanceStr = cmbSkip.Text.Split(' ')[0];
          uploader.ExportDistance = double.Parse(distanceStr.Replace(',', '.'), CultureInfo.InvariantCulture);
        }
        else
          uploader.ExportDistance = 0;

        // Compared with the designer's item labels; any other text selects best quality.
        if (cmbExportFormat.Text == "Low quality")
          uploader.ExportQuality = Manager.Quality.LOW_QUALITY;
        else if (cmbExportFormat.Text == "Good quality")
          uploader.ExportQuality = Manager.Quality.GOOD_QUALITY;
        else
          uploader.ExportQuality = Manager.Quality.BEST_QUALITY;

        uploader.TimeOut = Settings.Default.UPLOAD_TIMEOUT;
        // An invalid address makes the Uri constructor throw, which the catch below reports.
        uploader.Webserver = new Uri(cmbWebserverUrl.Text);
        uploader.RecordingType = Manager.TypeOfRecording.GetByDescription(cmbRecordingType.Text);

        // override recording type
        if (uploader.RecordingType == Manager.TypeOfRecording.INFRARED)
        {
          uploader.ExportQuality = Manager.Quality.GOOD_QUALITY;
          cmbExportFormat.Text = "Good quality";
          uploader.ExportDistance = 1;
          cmbSkip.Text = "1 meter";
        }
        else if (uploader.RecordingType == Manager.TypeOfRecording.DVS)
        {
          uploader.ExportQuality = Manager.Quality.BEST_QUALITY;
          cmbExportFormat.Text = "Best quality";
          uploader.ExportDistance = 1;
          cmbSkip.Text = "1 meter";
        }

        uploader.LogMessage += new LogMessageDelegate(LogMessage);
        uploader.ProgressChanged += new ProgressChangedDelegate(ProgressChanged);
        uploader.Upload(txtProjectName.Text, txtFilename.Text, display);
      }
      catch (Exception ex)
      {
        // The full exception text goes both to the log box and to a message box.
        LogMessage(ex.ToString());
        MessageBox.Show(ex.ToString(), ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Hand);
      }

      // Runs on success and on failure alike because the exception is caught above, a wrong
      // server address or skip distance included.
      Enabled = true;
      // Resets the bar so the next upload starts from zero.
      progressBar.Value = 0;

      Cursor.Current = Cursors.Default;
    }
  }
}
