/*
 * Keeps every call a visualizer makes to the mediator as state the test can read, and lets the
 * test raise the player's events on demand. Events fire synchronously on the caller's thread and
 * only when a handler is attached. Navigation, capture and export calls either record their
 * argument or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Types;
using NetTopologySuite.Features;
using ObneNex.Interfaces;

namespace Tests.Visualizers
{
    /// <summary>
    /// The hub that the visualizers talk to, as the program's mediator is, with the program's own
    /// layer manager; the player side is played by the test, which sets the current file, frame
    /// and GPS fix, raises the player's events and reads back what the visualizers asked for.
    /// </summary>
    internal class TestMediator : Core.Layers.Interfaces.IMediator
    {
        /// <summary>
        /// The layer manager may be null, as the recording merger tests pass it. rendererManager
        /// defaults to null for tests without renderers.
        /// </summary>
        public TestMediator(IEditLayerManager layerManager, ILayerRendererManager rendererManager = null)
        {
            LayerManager = layerManager;
            LayerRendererManager = rendererManager;
            ViewDirections = new List<double>();
            Progress = new List<ILayerTransaction>();
        }

        public event EventHandler StorageInitialized;
        public event GpsInfoDelegate GpsInfoEvent;
        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<NewPlayModeEventArgs> NewPlayMode;
        public event EventHandler<NewPlayDirectionEventArgs> NewPlayDirection;

        public string CurrentFile { get; set; }
        public int CurrentFrameNr { get; set; }
        public SerializebleGPSInfo Gps { get; set; }
        public ISupportOffScreenRendering OffscreenRenderer { get; set; }
        public IEditLayerManager LayerManager { get; private set; }
        public IFeatureSelectionManager SelectionManager { get; set; }
        public IFeatureSelectionGroupManager SelectionGroupManager { get; set; }
        public ILayerRendererManager LayerRendererManager { get; private set; }
        public ILayerEntitiesManager LayerEntitiesManager { get; set; }
        public ILayerManagerControl LayerManagerControl { get; set; }
        public Icon MainIcon { get { return SystemIcons.Application; } }

        public List<double> ViewDirections { get; private set; }
        public List<ILayerTransaction> Progress { get; private set; }
        public IEnumerable<string> ExportedEntities { get; private set; }
        public int FramesStepped { get; private set; }

        /// <summary>
        /// Plays a new frame holding the given objects, as the player does.
        /// </summary>
        public void PlayFrame(int number, params TelvirenObject[] objects)
        {
            // The frame number is set before NewFrame is raised, so handlers that read
            // CurrentFrameNr see the new frame.
            CurrentFrameNr = number;
            if (NewFrame != null)
                NewFrame(this, new NewFrameEventArgs(new ReadOnlyCollection<TelvirenObject>(objects)));
        }

        public void ChangePlayDirection(int direction)
        {
            if (NewPlayDirection != null)
                NewPlayDirection(this, new NewPlayDirectionEventArgs(direction));
        }

        public void InitializeStorage()
        {
            if (StorageInitialized != null)
                StorageInitialized(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null until the test sets Gps.
        /// </summary>
        public SerializebleGPSInfo CurrentGps()
        {
            return Gps;
        }

        /// <summary>
        /// Nothing is opened: the path is only recorded, and success is always reported.
        /// </summary>
        public bool OpenFile(string path)
        {
            CurrentFile = path;
            return true;
        }

        public void GotoFrame(IPoint point, DateTime stamp) { }
        public void GotoFrame(Guid id) { }
        /// <summary>
        /// Only this overload moves the frame. The point, GUID, feature and look-at calls do
        /// nothing or return 0.
        /// </summary>
        public void GotoFrame(int frameIndex) { CurrentFrameNr = frameIndex; }
        public double LookAtFeature(Guid fromFrameId, Feature feature) { return 0; }
        /// <summary>
        /// Steps add up across calls, so a step of 1 followed by a step of -1 leaves FramesStepped
        /// at 0.
        /// </summary>
        public void IncrementFrame(int step) { FramesStepped += step; }
        /// <summary>
        /// Every requested angle is kept, in call order.
        /// </summary>
        public void SetViewDirection(double angle) { ViewDirections.Add(angle); }
        /// <summary>
        /// Only the ids from the last call are kept.
        /// </summary>
        public void ExportEntities(IEnumerable<string> ids) { ExportedEntities = ids; }
        public void SetPlayMode(PlayMode m) { }
        /// <summary>
        /// Raises NewPlayDirection through ChangePlayDirection, as the player does after a change.
        /// </summary>
        public void SetPlayDirection(int playDirection) { ChangePlayDirection(playDirection); }
        /// <summary>
        /// Returns a blank bitmap of the requested size, or 16 by 16 when no size is given.
        /// </summary>
        public Bitmap CaptureScreen() { return new Bitmap(16, 16); }
        public Bitmap CaptureScreen(Size size) { return new Bitmap(size.Width, size.Height); }
        public void GotoFeature(Feature feature) { }
        public void OpenAnnotationPopup(ILayer layer, Feature feature) { }
        /// <summary>
        /// One entry is added per call. The layer script tests count these entries.
        /// </summary>
        public void VisualProgress(ILayerTransaction transaction) { Progress.Add(transaction); }
    }
}
