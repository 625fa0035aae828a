/*
 * Hosts a 3D view inside a player control and passes camera images, quads and the selected camera
 * on to it. It relays the view's visible-camera changes to outside listeners, and it maps
 * render-mode names to RenderMode values. ShowFrame moves the frame slider and pumps window
 * messages until the view reports new images for that frame. The position provider's GPS info then
 * becomes a Display3DFrame. Outside code reaches the view's graphics context through a producer
 * lock, which is released by disposing a handle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Displays.PlayerCtrl;
using Core.Utils.MeshGenerators;
using Core.Utils.Types;
using ObneNex.Interfaces;
using Core.Views.Interfaces;
using Core.Visualizers.Interfaces;
using OpenTK;
using OpenTK.Graphics;
using Core.Views.OpenGL;
using System.Linq;

namespace ObneNex
{
    public class ObneNexDisplay : PlayerControl, IObneNexDisplay, IGraphicsContextProvider, Core.Displays.Interfaces.ISupportShowFrame
    {
        /// <summary>
        /// Set once in the constructor to View3D. ShowFrame subscribes to its upload event, and the
        /// render-mode methods test it for optional interfaces.
        /// </summary>
        private IView _activeView;
        /// <summary>
        /// Supplies the GPS info that ShowFrame uses both to skip work and to fill the returned
        /// frame.
        /// </summary>
        private readonly IPositionProvider _positionProvider;

        public IView View
        {
            get
            {
                return _activeView;
            }
        }

        private int _selectedCam;

        public ObneNexDisplay(IToolBarsManager toolBarsManager, IFeatureSelectionManager selectionManager, ICursorManager cursorManager, 
            IInMeterOptionsProvider optionsProvider, ObneNex.Interfaces.IScreenToWorldTransformation transformation, IToolsManager toolsManager, 
            IPositionProvider positionProvider, IGLInitializer glInitializer)
            : base(toolBarsManager, selectionManager, cursorManager, optionsProvider, transformation, toolsManager, positionProvider, glInitializer)
        {
            InitializeComponent();
            _positionProvider = positionProvider;

            // The 3D view is the only active view. Render modes and visible-camera events are
            // wired only if it supports those interfaces.
            _activeView = View3D;
            var viewModeChangable = _activeView as ISupportRenderModes;
            if (viewModeChangable != null)
            {
                tscbViewMode.Items.AddRange(viewModeChangable.GetSupportedRenderModes().Cast<object>().ToArray());
                // Selecting index 0 fires the combo box selection handling at once, so the first
                // supported mode is applied during construction.
                tscbViewMode.SelectedIndex = 0;
            }

            var icdvcIds = _activeView as ICanDetermineVisibleCamIDs;
            if (icdvcIds != null)
                icdvcIds.VisibleCamIDsChanged += icdvcIds_VisibleCamIDsChanged;
        }

        /// <summary>
        /// Passes the view's camera ID list straight to this control's subscribers. If there are
        /// none, nothing happens.
        /// </summary>
        void icdvcIds_VisibleCamIDsChanged(List<int> camIDs)
        {
            if (VisbleCamIDsChangedEvent != null)
                VisbleCamIDsChangedEvent(camIDs);
        }

        public event VisbleCamIDsChangedDelegate VisbleCamIDsChangedEvent;

        /// <summary>
        /// Passes the camera ID to the 3D view only when one exists.
        /// </summary>
        public void SetCamera2Display(int camID, Bitmap bmp)
        {
            _selectedCam = camID;

            if (View3D != null)
                View3D.SetSelectedCamID(camID);
        }

        public override void NewImage(int camID, LordeTec lordeTec)
        {
            View3D.NewImage(camID, lordeTec);
        }

        public override void NewImages(List<Pair<int, LordeTec>> images)
        {
            View3D.NewImages(images);
        }

        /// <summary>
        /// Selects the first combo box item whose text equals mode exactly. If no item matches, the
        /// selection stays unchanged.
        /// </summary>
        public void externalChangeActiveDisplay(string mode)
        {
            foreach(var item in tscbViewMode.Items)
            {
                if (item.ToString().Equals(mode))
                {
                    tscbViewMode.SelectedItem = item;
                    break;
                }
            }
        }

        public void ChangeActiveDisplay(string viewMode)
        {
            var viewModeChangable = _activeView as ISupportRenderModes;
            if (viewModeChangable != null)
            {
                // Any unrecognised name falls back to MULTI_CAM. The strings must match the
                // ToString of the items in the combo box.
                RenderMode renderMode = RenderMode.MULTI_CAM;
                switch(viewMode)
                {
                    case "SPHERIC":
                        renderMode = RenderMode.SPHERIC;
                        break;
                    case "SINGLE_CAM":
                        renderMode = RenderMode.SINGLE_CAM;
                        break;
                    case "MULTI_CAM":
                        renderMode = RenderMode.MULTI_CAM;
                        break;
                    case "EQUIRECTANGULAR":
                        renderMode = RenderMode.EQUIRECTANGULAR;
                        break;
                }
                

                // Listeners are notified before the view actually switches mode.
                OnRenderModeChanged(renderMode);

                viewModeChangable.SetRenderMode(renderMode);
            }
        }

        public void SetQuadsForCamId(int camId, List<Quad> quads)
        {
            if (View3D != null)
                View3D.SetQuadsForCamID(camId, quads);
        }

        public List<int> GetVisibleCamIDs()
        {
            if (View3D != null)
                return View3D.GetVisibleCamIDs();

            // Returns null, not an empty list, when there is no 3D view, so callers must check for
            // it.
            return null;
        }

        /// <summary>
        /// Counts the slider positions from 0 to Maximum. For example, a Maximum of 99 gives 100
        /// frames.
        /// </summary>
        public int FrameCount
        {
            get { return tbVideoIndex.Maximum + 1; }
        }

        /// <summary>
        /// Moves the slider to the frame as a user does, then pumps the window's messages until the
        /// controller has set the frame's position and the view has its images.
        /// </summary>
        public Display3DFrame ShowFrame(int frameNr, int waitTime)
        {
            // Returns at once when the control is already on this frame and the GPS info carries
            // the same index, so no slider move or wait is needed.
            if (frameNr == _currentFrameNr && _positionProvider.GPSInfo != null && _positionProvider.GPSInfo.index == frameNr)
                return Frame(_positionProvider.GPSInfo, frameNr);
            // The handler is subscribed before the slider moves, so an upload raised during the
            // move is not missed. It is removed in finally on every path.
            bool imagesShown = false;
            NewImagesUploadedDelegate shown = () => imagesShown = true;
            _activeView.NewImagesUploadedEvent += shown;
            try
            {
                // The flag is cleared only around the slider assignment, and it is set again in
                // finally if that assignment throws.
                _updateVideoIndexValue = false;
                tbVideoIndex.Value = frameNr;
                _updateVideoIndexValue = true;
                // With a waitTime of 2000 the deadline is 2 s ahead, giving about 200 polls at 10
                // ms each. On timeout the method returns null instead of a frame.
                var until = DateTime.Now.AddMilliseconds(waitTime);
                // Both conditions must hold: images were uploaded after subscribing, and the
                // current frame number has reached frameNr. Without the second check, an upload
                // for an earlier frame could end the wait.
                while (!(imagesShown && _currentFrameNr == frameNr))
                {
                    if (DateTime.Now > until)
                        return null;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
                return Frame(_positionProvider.GPSInfo, frameNr);
            }
            finally
            {
                _updateVideoIndexValue = true;
                _activeView.NewImagesUploadedEvent -= shown;
            }
        }

        /// <summary>
        /// Copies the GPS position and attitude fields into a frame record. The GPS stamp becomes
        /// TravelDate.
        /// </summary>
        private static Display3DFrame Frame(SerializebleGPSInfo gps, int frameNr)
        {
            return new Display3DFrame { Latitude = gps.lattitude, Longitude = gps.longtitude, Altitude = gps.altitude, Heading = gps.heading,
                Roll = gps.roll, Pitch = gps.pitch, TravelDate = gps.stamp, FrameNr = frameNr };
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.tbVideoIndex)).BeginInit();
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ObneNexDisplay";
            ((System.ComponentModel.ISupportInitialize)(this.tbVideoIndex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Null when there is no generic view.
        /// </summary>
        public IGraphicsContext GraphicsContext
        {
            get
            {
                return genericView == null ? null : genericView.GraphicsContext;
            }
        }

        /// <summary>
        /// Does nothing, and never calls the callback, when there is no view. The using block
        /// releases the lock even if the callback throws.
        /// </summary>
        public void LockProducerInvoked(Action callback)
        {
            if (genericView == null) return;

            // The producer lock must be taken on the view's UI thread. Invoke blocks the caller
            // until the callback has finished.
            if (genericView.InvokeRequired)
            {
                genericView.Invoke(new Action(() => LockProducerInvoked(callback)));
                return;
            }
            using (var handle = LockProducer())
            {
                callback();
            }
        }


        /// <summary>
        /// Returns null when there is no view. Otherwise the caller must dispose the handle to
        /// release the producer lock.
        /// </summary>
        public IGraphicsContextHandle LockProducer()
        {
            // The lock is taken before the handle is built, so the handle always owns a lock that
            // is already held.
            if (genericView == null) return null;
            genericView.LockProducer();
            return new GraphicsContextHandle(genericView);
        }

        /// <summary>
        /// Each Dispose call releases the producer once, so a handle must be disposed exactly once
        /// for every LockProducer call.
        /// </summary>
        private class GraphicsContextHandle : IGraphicsContextHandle, IDisposable
        {
            private GenericView _genericView;

            public GraphicsContextHandle(GenericView genericView)
            {
                _genericView = genericView;
            }

            public void Dispose()
            {
                _genericView.ReleaseProducer();
            }
        }
    }
}
