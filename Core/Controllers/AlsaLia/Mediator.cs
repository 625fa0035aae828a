/*
 * Passes the modules' player, selection and view requests to the AlsaLia controller, and holds the
 * managers it was built with. The player and view members read _controller, so Controller must be
 * set before any of them is called. Setting Controller subscribes handlers that raise the storage
 * and frame events again with the mediator as sender. It also routes the controller's GPS data
 * through OnGpsInfo, which turns it into a Feature. SetPlayMode and SetPlayDirection only raise
 * events and do not call the controller. VisualProgress builds a small progress window and moves
 * the transaction's progress onto that window's thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Types;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using ObneNex.Interfaces;

namespace Core.Controllers.AlsaLia
{
    using IMediator = Core.Layers.Interfaces.IMediator;

    /// <summary>
    /// The hub through which the modules reach the player, the layers, the selection and the views.
    /// The controller sets itself as Controller when it is made; the player and view calls go to it.
    /// </summary>
    public class Mediator : IMediator
    {
        /// <summary>
        /// Stays null until Controller is set; every member that reads it throws
        /// NullReferenceException before then.
        /// </summary>
        private AlsaLia _controller;
        private readonly IScreenCaptureProvider _screenCaptureProvider;

        public Mediator(IEditLayerManager layerManager, IFeatureSelectionManager selectionManager,
            IFeatureSelectionGroupManager selectionGroupManager, ILayerRendererManager layerRendererManager,
            ILayerEntitiesManager layerEntitiesManager, IScreenCaptureProvider screenCaptureProvider)
        {
            LayerManager = layerManager;
            SelectionManager = selectionManager;
            SelectionGroupManager = selectionGroupManager;
            LayerRendererManager = layerRendererManager;
            LayerEntitiesManager = layerEntitiesManager;
            _screenCaptureProvider = screenCaptureProvider;
        }

        public event EventHandler StorageInitialized;
        public event GpsInfoDelegate GpsInfoEvent;
        public event EventHandler<NewFrameEventArgs> NewFrame;
        public event EventHandler<NewPlayModeEventArgs> NewPlayMode;
        public event EventHandler<NewPlayDirectionEventArgs> NewPlayDirection;

        /// <summary>
        /// The controller the player and view calls go to; setting it passes its storage, frame and
        /// GPS events on.
        /// </summary>
        public AlsaLia Controller
        {
            get { return _controller; }
            set
            {
                _controller = value;
                // The null check runs when the controller raises the event, so listeners added
                // after Controller was set still receive it.
                _controller.StorageHasFinishedInitialization += (s, e) => { if (StorageInitialized != null) StorageInitialized(this, e); };
                _controller.NewFrame += (s, e) => { if (NewFrame != null) NewFrame(this, e); };
                // Plain assignment, so any earlier GPS handler on this controller is replaced
                // rather than joined.
                _controller.SetGPSInfoEvent = OnGpsInfo;
            }
        }

        public string CurrentFile { get { return _controller.CurrentFile; } }

        public int CurrentFrameNr { get { return _controller.CurrentFrameIndex; } }

        public ISupportOffScreenRendering OffscreenRenderer
        {
            // Null when the controller has no display, or when its view does not support
            // off-screen rendering, because the `as` cast yields null.
            get { return _controller.Display == null ? null : _controller.Display.View as ISupportOffScreenRendering; }
        }

        public IEditLayerManager LayerManager { get; private set; }
        public IFeatureSelectionManager SelectionManager { get; private set; }
        public IFeatureSelectionGroupManager SelectionGroupManager { get; private set; }
        public ILayerRendererManager LayerRendererManager { get; private set; }
        public ILayerEntitiesManager LayerEntitiesManager { get; private set; }
        public ILayerManagerControl LayerManagerControl { get; set; }

        public Icon MainIcon
        {
            get { return _controller.MainForm == null ? null : _controller.MainForm.Icon; }
        }

        public SerializebleGPSInfo CurrentGps()
        {
            return _controller.LastGPSPosition;
        }

        public bool OpenFile(string path)
        {
            return _controller.OpenFile(path);
        }

        public void GotoFrame(IPoint point, DateTime stamp)
        {
            _controller.GotoFrame(point, stamp);
        }

        public void GotoFrame(Guid id)
        {
            _controller.GotoFrame(id);
        }

        public void GotoFrame(int frameIndex)
        {
            _controller.GotoFrame(frameIndex);
        }

        public double LookAtFeature(Guid fromFrameId, Feature feature)
        {
            return _controller.LookAtFeature(fromFrameId, feature);
        }

        public void IncrementFrame(int step)
        {
            // The step is relative to the current frame: at frame 10, a step of -3 asks for frame
            // 7. Any range check is left to the controller.
            _controller.GotoFrame(_controller.CurrentFrameIndex + step);
        }

        public void SetViewDirection(double angle)
        {
            _controller.SetViewDirection(angle);
        }

        public void ExportEntities(IEnumerable<string> ids)
        {
            _controller.ExportEntities(ids);
        }

        public void SetPlayMode(PlayMode m)
        {
            // Only raises NewPlayMode; whoever listens carries out the play mode change.
            if (NewPlayMode != null)
                NewPlayMode(this, new NewPlayModeEventArgs(m));
        }

        public void SetPlayDirection(int playDirection)
        {
            if (NewPlayDirection != null)
                NewPlayDirection(this, new NewPlayDirectionEventArgs(playDirection));
        }

        public Bitmap CaptureScreen()
        {
            return _screenCaptureProvider.CaptureScreen();
        }

        /// <summary>
        /// The capture scaled to the given size; null when nothing was captured.
        /// </summary>
        public Bitmap CaptureScreen(Size size)
        {
            // The full-size capture is disposed once the scaled copy is made. For example, a
            // 1920x1080 capture with a size of 192x108 yields a new 192x108 bitmap.
            using (Bitmap capture = CaptureScreen())
            {
                return capture == null ? null : new Bitmap(capture, size);
            }
        }

        public void GotoFeature(Feature feature)
        {
            _controller.GotoFeature(feature);
        }

        public void OpenAnnotationPopup(ILayer layer, Feature feature)
        {
            _controller.OpenAnnotationPopup(layer, new[] { feature }, false);
        }

        /// <summary>
        /// Shows the progress of the transaction in a window of its own, which closes when the
        /// transaction ends; Cancel asks the transaction to stop.
        /// </summary>
        public void VisualProgress(ILayerTransaction transaction)
        {
            // The window is not modal and is owned by the main form. Show returns at once, so this
            // method does not wait for the transaction to finish.
            var form = new Form { Text = transaction.Name, Width = 360, Height = 110, FormBorderStyle = FormBorderStyle.FixedToolWindow, StartPosition = FormStartPosition.CenterParent };
            var bar = new ProgressBar { Dock = DockStyle.Top, Maximum = 100 };
            var cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };
            cancel.Click += (s, e) => transaction.Cancel();
            form.Controls.Add(bar);
            form.Controls.Add(cancel);

            // Percentages are truncated and clamped to the bar's 0..100 range: 42.9 shows 42,
            // 120.7 shows 100 and -5 shows 0.
            transaction.ProgressChanged += (s, e) => OnForm(form, () => bar.Value = Math.Max(0, Math.Min(100, (int)e.Percentage)));
            transaction.RunWorkerCompleted += (s, e) => OnForm(form, () =>
            {
                // The window closes before the report is shown, and the report appears only when
                // it exists and flags errors.
                form.Close();
                if (e.Transaction.Report != null && e.Transaction.Report.Errors)
                    MessageBox.Show(e.Transaction.Report.Report, transaction.Name);
            });
            form.Show(_controller.MainForm);
        }

        private static void OnForm(Form form, Action action)
        {
            // Events that arrive after the window was closed and disposed are dropped instead of
            // touching a disposed control.
            if (form.IsDisposed)
                return;
            // BeginInvoke queues the action on the window's UI thread without blocking the
            // transaction's worker thread.
            if (form.InvokeRequired)
                form.BeginInvoke(action);
            else
                action();
        }

        private void OnGpsInfo(SerializebleGPSInfo info)
        {
            // Does nothing when no one listens or when the controller passes no GPS data.
            if (GpsInfoEvent == null || info == null)
                return;

            var attributes = new AttributesTable();
            attributes.Add("index", info.index);
            attributes.Add("stamp", info.stamp);
            attributes.Add("heading", info.heading);
            // The point takes longitude as X, latitude as Y and altitude as Z, and the attributes
            // carry the frame index, time stamp and heading.
            GpsInfoEvent(new Feature(new NetTopologySuite.Geometries.Point(info.longtitude, info.lattitude, info.altitude), attributes));
        }
    }
}
