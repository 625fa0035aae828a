/*
 * Saves and restores player sessions as XML files picked through file dialogs. A load deserializes
 * a session, then ApplySession opens its recording and tracks progress in a SessionToLoad. Layers
 * and the frame are restored only once the controller reports storage initialization, and
 * Completed clears the pending load and sets Ready back to true. While a load is pending, Ready is
 * false and further loads are ignored. Saving snapshots the current file, frame, layers and base
 * map, and remembers the path so later plain saves overwrite it.
 */
namespace Core.Utils.Sessions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Serialization;
    using Core.Layers.Interfaces;
    using Core.Utils.Sessions.XML;
    using ObneNex.Interfaces;
    public class SessionController
    {
        /// <summary>
        /// Dialog filter in display|pattern form; the open and save dialogs both use it, so only
        /// files with this extension are listed.
        /// </summary>
        private const string Filter = "Telviren Movie Player Session (*.hmpproj)|*.hmpproj";

        public event EventHandler ReadyChanged;

        /// <summary>
        /// One serializer is reused for reads and writes, with ObneNexSession as the root type of
        /// every session file.
        /// </summary>
        private XmlSerializer _serializer = new XmlSerializer(typeof(ObneNexSession));
        private bool _ready = true;
        /// <summary>
        /// False from the start of ApplySession until its SessionToLoad completes or aborts;
        /// ReadyChanged fires only when the value actually changes.
        /// </summary>
        public bool Ready
        {
            get
            {
                return this._ready;
            }
            private set
            {
                if (this._ready != value)
                {
                    this._ready = value;
                    if (this.ReadyChanged != null)
                    {
                        this.ReadyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        private string _lastFilename;
        private readonly IAlsaLia _controller;
        private readonly ILayerManager _layerManager;
        private SessionToLoad _sessionToLoad;

        public SessionController(IAlsaLia controller, ILayerManager layerManager)
        {
            this._layerManager = layerManager;
            this._controller = controller;
            // Subscribed for the object's lifetime; the handler does nothing unless a load is
            // pending.
            this._controller.StorageHasFinishedInitialization += new EventHandler(_controller_StorageHasFinishedInitialization);
        }

        /// <summary>
        /// Finishes a pending load once the recording's storage is ready. Layers are marked done
        /// before the recording, because only SetLoadRecordingDone checks for completion.
        /// Coordinates are used instead of FrameNumber only when both Latitude and Longitude are
        /// set; with just one of them, the saved frame index is used.
        /// </summary>
        private void _controller_StorageHasFinishedInitialization(object sender, EventArgs e)
        {
            if (this._sessionToLoad != null)
            {
                ObneNexSession session = this._sessionToLoad.Session;
                this.LoadLayers(session);
                this._sessionToLoad.SetLoadLayersDone();
                if (session.Latitude != null && session.Longitude != null)
                {
                    this._controller.GotoFrame(this._controller.Frame(session.Longitude.Value, session.Latitude.Value));
                }
                else
                {
                    this._controller.GotoFrame(this._sessionToLoad.Session.FrameNumber);
                }
                this._sessionToLoad.SetLoadRecordingDone(true);
            }
        }

        public void OpenSession()
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = Filter };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                LoadSession(dialog.FileName);
            }
        }

        private void LoadSession(string path)
        {
            // A load already in progress makes this return quietly, leaving _lastFilename
            // unchanged.
            if (!Ready) return;

            this._lastFilename = path;
            using (Stream fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                ObneNexSession session = (ObneNexSession)this._serializer.Deserialize(reader);
                this.ApplySession(session);
                // Runs right after ApplySession returns, even while the recording may still be
                // initializing; a map name the controller does not list as supported leaves the
                // current base layer as it is.
                if (this._controller.Map.GetSupportedBaseLayers().Contains(session.map))
                    this._controller.Map.BaseLayer = session.map;
            }
        }

        public void SaveSessionAs()
        {
            SaveFileDialog dialog = new SaveFileDialog() { Filter = Filter };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.SaveSession(dialog.FileName);
            }
        }

        /// <summary>
        /// Falls back to the save dialog until a file has been opened or saved once.
        /// </summary>
        public void SaveSession()
        {
            if(this._lastFilename == null)
            {
                this.SaveSessionAs();
                return;
            }
            this.SaveSession(this._lastFilename);
        }

        private void SaveSession(string path)
        {
            // Remembered before writing, so a later SaveSession() targets the same file even if
            // this write throws.
            this._lastFilename = path;
            ObneNexSession session = this.GetCurrentSession();

            // FileMode.Create truncates an existing file before the new session is written.
            using (Stream fs = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                this._serializer.Serialize(fs, session);
            }
        }

        public void ApplySession(ObneNexSession session)
        {
            // A session arriving while another is pending is dropped without notice.
            if (this._sessionToLoad != null) return;

            this.Ready = false;
            this._sessionToLoad = new SessionToLoad(session);
            this._sessionToLoad.Completed += this._sessionToLoad_Completed;

            // With no recording named, storage initialization is not awaited, so layers and frame
            // restore never run and both flags are set directly.
            if (!string.IsNullOrEmpty(session.CurrentFile))
            {
                if (File.Exists(session.CurrentFile))
                {
                    // If the file opens, completion comes later from the storage-initialized
                    // handler. If it fails, both flags are set here so Completed still fires.
                    if (!this._controller.OpenFile(session.CurrentFile))
                    {
                        this._sessionToLoad.SetLoadLayersDone();
                        this._sessionToLoad.SetLoadRecordingDone(false);
                        return;
                    }
                }
                else if (!this.PromptContinue("File {0} could not be found. Continue?", session.CurrentFile))
                {
                    this._sessionToLoad.Abort();
                    return;
                }
                else
                {
                    this._sessionToLoad.SetLoadLayersDone();
                    this._sessionToLoad.SetLoadRecordingDone(false);
                }
            }
            else
            {
                this._sessionToLoad.SetLoadLayersDone();
                this._sessionToLoad.SetLoadRecordingDone(false);
            }
        }

        private void LoadLayers(ObneNexSession session)
        {
            // Saved layers replace the current ones: every provider layer is removed, then each
            // saved layer is inserted, and an insert that throws skips only that layer.
            if (!session.IgnoreLayers)
            {
                IEnumerable<IProviderLayer> providerLayers = this._layerManager.CopyLayers().OfType<IProviderLayer>();
                foreach (IProviderLayer layer in providerLayers)
                {
                    this._layerManager.Remove(layer);
                }

                foreach (SerializableLayerIOSettings layer in session.OpenLayers)
                {
                    try
                    {
                        this._layerManager.Insert(layer);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // With IgnoreLayers, current layers stay, and only those whose data provider is an
                // IAdvancedLayerDataProvider are refreshed.
                var layers = this._layerManager.CopyLayers().OfType<IProviderLayer>().ToList();
                var spatial = layers.Where(x => x.DataProvider is IAdvancedLayerDataProvider);

                this.RefreshLayersSpatialLayers(spatial);
            }
        }

        private void RefreshLayersSpatialLayers(IEnumerable<IProviderLayer> spatial)
        {
            foreach (IProviderLayer layer in spatial)
            {
                layer.DataProvider.Refresh(layer);
            }
        }

        /// <summary>
        /// Only a Yes answer returns true.
        /// </summary>
        private bool PromptContinue(string format, params object[] parameters)
        {
            return MessageBox.Show(string.Format(format, parameters), "Warning", MessageBoxButtons.YesNo) == DialogResult.Yes;
        }

        /// <summary>
        /// Handles both normal completion and Abort, so Ready returns to true and a new session can
        /// be applied.
        /// </summary>
        private void _sessionToLoad_Completed(object sender, EventArgs e)
        {
            this._sessionToLoad = null;
            this.Ready = true;
        }

        /// <summary>
        /// Latitude, Longitude and IgnoreLayers keep their defaults, so reloading a saved file
        /// restores by frame number and replaces layers. Layers without settings and trash layers
        /// are skipped.
        /// </summary>
        private ObneNexSession GetCurrentSession()
        {
            ObneNexSession session = new ObneNexSession();
            session.CurrentFile = this._controller.CurrentFile;
            session.FrameNumber = this._controller.CurrentFrameIndex;
            List<ILayerDetails> layers = this._layerManager.CopyLayerDetails();
            session.OpenLayers.AddRange(layers.Where(x => x.Settings != null && !(x.Layer is ITrashProviderLayer)).Select(y => new SerializableLayerIOSettings(y.Settings)));
            session.map = this._controller.Map.BaseLayer;
            return session;
        }
    }

    /// <summary>
    /// Tracks the two parts of a pending load and raises Completed once both are done.
    /// </summary>
    internal class SessionToLoad
    {
        public event EventHandler Completed;
        public ObneNexSession Session { get; private set; }

        public bool LoadRecordingDone { get; private set; }
        public bool LoadLayersDone { get; private set; }

        public SessionToLoad(ObneNexSession session)
        {
            this.Session = session;
        }

        /// <summary>
        /// Completion is checked only here, so SetLoadLayersDone must be called first or Completed
        /// is not raised.
        /// </summary>
        public void SetLoadRecordingDone(bool success)
        {
            this.LoadRecordingDone = true;
            this.CheckComplete();
        }

        private void CheckComplete()
        {
            if (this.LoadRecordingDone && this.LoadLayersDone)
            {
                if (Completed != null)
                {
                    Completed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raises Completed regardless of the flags, letting the controller clear its pending load.
        /// </summary>
        internal void Abort()
        {
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Does not check for completion by itself.
        /// </summary>
        internal void SetLoadLayersDone()
        {
            this.LoadLayersDone = true;
        }
    }
}
