/*
 * A Windows Forms control that collects a master recording, a slave recording, a working
 * directory, an optional setup file and a merge style, then runs FramesDatasetMerger on a
 * BackgroundWorker. The choices are kept in fields, and TestSettings enables the Merge button only
 * once all three directories exist. Progress events from the merger, raised on the worker thread,
 * are passed on through ReportProgress so that the progress bar is updated on the UI thread. When
 * the worker completes, the button state is checked again and a success or failure message is
 * shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Visualizers.Interfaces;

namespace Core.Visualizers.RecordingMerger
{
    public partial class RecordingMergerControl : UserControl,IVisualizer 
    {

        DirectoryInfo _master, _slave, _workingDir;
        FileInfo _setup;
        FramesDatasetMerger _merger;
        BackgroundWorker _worker;
        private IMediator _mediator;

        public RecordingMergerControl(IMediator mediator)
        {
            _mediator = mediator;
           InitializeComponent();
           // The list holds both MergeStyle values, so SelectedItem can always be cast back to
           // MergeStyle in CreateMerger.
           comboBoxMergeStyle.DataSource = new System.Collections.Generic.List<FramesDatasetMerger.MergeStyle>() {
           FramesDatasetMerger.MergeStyle.AS_IS,FramesDatasetMerger.MergeStyle.USE_PREVIOUS_SLAVE_POSITION_ON_NO_SLAVE_DATA
           
           };
        }

        #region IVisualizer
        public void Init()
        {
        }

        public void Close()
        {
        }

        public string VisualizerName
        {
            get { return "Recording Merger"; }
        }
        #endregion

        private void buttonMaster_Click(object sender, EventArgs e)
        {
            DirectoryInfo dir = GetRecording();
            if (dir != null)
            {
                _master = dir;
                labelMaster.Text = dir.FullName;
            }
            TestSettings();
        }

        private void buttonSlave_Click(object sender, EventArgs e)
        {
            DirectoryInfo dir = GetRecording();
            if (dir != null)
            {
                _slave = dir;
                labelSlave.Text = dir.FullName;
            }
            TestSettings();
        }

        private void buttonOutDir_Click(object sender, EventArgs e)
        {
            DirectoryInfo dir = GetRecording();
            if (dir != null)
            {
                _workingDir = dir;
                labelOutput.Text = dir.FullName;
            }
            TestSettings();
        }

        /// <summary>
        /// The setup file is optional, so choosing it does not call TestSettings.
        /// </summary>
        private void buttonSetup_Click(object sender, EventArgs e)
        {
            FileInfo file = GetSetup();
            if (file != null)
            {
                _setup = file;
                labelSetup.Text = file.FullName;
            }
        }

        /// <summary>
        /// Disables the button first and re-enables it only if every check passes.
        /// </summary>
        private void TestSettings()
        {
            Merge.Enabled = false;
            if (_master == null || !_master.Exists)
                return;
            if (_slave == null || !_slave.Exists)
                return;
            if (_workingDir == null || !_workingDir.Exists)
                return;
            Merge.Enabled = true;
        }

        private DirectoryInfo GetRecording()
        {
            DirectoryInfo ret = null;
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            // Opens the dialog in the folder of the mediator's current file when there is one.
            if (_mediator != null && _mediator.CurrentFile != null)
            {
                dialog.SelectedPath = new FileInfo(_mediator.CurrentFile).Directory.FullName;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ret = new DirectoryInfo(dialog.SelectedPath);
            }
            return ret;
        }

        private FileInfo GetSetup()
        {
            FileInfo ret = null;
            OpenFileDialog f = new OpenFileDialog();
            f.Filter = "setup files (*.hsf)|*.hsf|All files (*.*)|*.*";
            // FilterIndex is 1-based, so "All files" is preselected.
            f.FilterIndex = 2;
            f.RestoreDirectory = true;
            if (f.ShowDialog() == DialogResult.OK)
            {
                ret = new FileInfo(f.FileName);
            }
            return ret;
        }

        private void Merge_Click(object sender, EventArgs e)
        {
            _worker = new BackgroundWorker();
            _worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
            _worker.WorkerReportsProgress = true;
            _worker.ProgressChanged += new ProgressChangedEventHandler(_worker_ProgressChanged);
            _worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_worker_RunWorkerCompleted);
            
            //create merger
            CreateMerger();
            // Stays disabled until RunWorkerCompleted calls TestSettings.
            Merge.Enabled = false;
            _worker.RunWorkerAsync();
        }

        void _worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            TestSettings();
            if (e.Error != null)
                MessageBox.Show("Merging Failed: " + e.Error.Message);
            else
                MessageBox.Show("Merging Completed");
        }

        private void CreateMerger()
        {
            // The output goes into a folder named after the master recording. For example, working
            // directory D:\out with master C:\rec\run1 gives D:\out\run1.
            DirectoryInfo dest = new DirectoryInfo(Path.Combine(_workingDir.FullName, _master.Name));
            FramesDatasetMerger.MergeStyle style = (FramesDatasetMerger.MergeStyle)comboBoxMergeStyle.SelectedItem;
            _merger = new FramesDatasetMerger(dest, _master, _slave,style,_setup);
        }

        void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs on the UI thread. The value comes from the double percent truncated to an int.
            progressBar1.Value = e.ProgressPercentage;
        }

        void _worker_DoWork(object sender, DoWorkEventArgs e)
        {
            _merger.Progress += new ProgressEventHandler(_merger_Progress);
            // Runs on the worker thread. An exception here reaches RunWorkerCompleted as e.Error.
            _merger.Merge();
        }

        void _merger_Progress(object sender, double percent)
        {
            if (_worker != null)
                _worker.ReportProgress((int)percent);
        }
    }
}
