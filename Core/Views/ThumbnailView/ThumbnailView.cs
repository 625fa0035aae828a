/*
 * Shows camera frames as a grid of thumbnails on an OpenGL control, keeps one texture per camera
 * and frame size, and lets a mouse click choose the active camera. A camera server configuration
 * drops all textures and azimuths, gives each camera a view azimuth, and passes the configuration
 * to a MultipleCamRenderStrategy that draws the grid. Texture uploads, resizes and configuration
 * changes run between LockProducer and ReleaseProducer, while painting uses LockConsumer and
 * ReleaseConsumer. Until the Load handler has set up shaders and the default texture, incoming
 * images and resizes are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Models.Types;
using Core.Views.Interfaces;
using OpenTK.Graphics.OpenGL;
using Core.Utils.OpenGL.DefaultShaders;
using System.Drawing;
using Core.Views.RenderStrategies;
using ObneNex.Interfaces;
using Emgu.CV.Structure;
using Emgu.CV;
using Color = System.Drawing.Color;
using Core.Views.BaseViews;

namespace Core.Views.ThumbnailView
{
    /// <summary>
    /// Raised by a thumbnail click with the chosen camera window; the click handler passes null for
    /// the bitmap.
    /// </summary>
    public delegate void SelectCameraThumbnailDelegate(CameraWindow camera, Bitmap bmp);

    public class ThumbnailView : BaseView, IView, IHaveViewDirection, ISupportCameraServerConfiguration, ICanDetermineVisibleCamIDs
    {
        private bool _glControlLoaded;
        private double _brightNess;
        /// <summary>
        /// Azimuths are in degrees, in steps of 45, and are what GetViewDirection reports for the
        /// active camera.
        /// </summary>
        private Dictionary<int, int> _camAzimuth = new Dictionary<int, int>(); //<camId, camAzimuthe>
        private List<int> _allCams = new List<int>();
        /// <summary>
        /// Set by mouse clicks and by CreateAzimuth4ThumbnailCameras, which leaves it at the
        /// StreamIndex of the last camera window in the configuration.
        /// </summary>
        private int _activeCamera;
        /// <summary>
        /// A camera that changes frame size gets a further texture here instead of replacing its
        /// old one, and all of them are disposed only in ClearRenderStrategies.
        /// </summary>
        private Dictionary<int, Dictionary<Size, Texture>> _camIdSizeTexture = new Dictionary<int, Dictionary<Size, Texture>>(); //<camId, <camSize, texture for that size>>
        private MultipleCamRenderStrategy _renderStrategy;
        private CameraServerConfiguration _config;
        private System.ComponentModel.IContainer components = null;
        
        /// <summary>
        /// The base gets a zero size, and the real viewport size is applied later on load, on
        /// resize and on each render.
        /// </summary>
        public ThumbnailView(IGLInitializer glInitializer)
            : base(new Size(0, 0), glInitializer)
        {
            InitializeComponent();
            this.Load += glControl1_Load;
            this.Resize += glControl1_Resize;
            this.MouseClick += glControl1_MouseClick;
            _renderStrategy = new MultipleCamRenderStrategy {Control = this};
        }
        
        private void glControl1_MouseClick(object sender, MouseEventArgs e)
        {
            // Guards the divisions below against a zero width, height, row count or column count.
            if (this.Width == 0 || _renderStrategy.Columns == 0 || this.Height == 0 || _renderStrategy.Rows == 0)
                return;

            //get index
            var x = e.X / (int)((float)this.Width / _renderStrategy.Columns);
            // Cell size is truncated to an int before dividing: with Width 300 and 3 columns each
            // cell is 100 pixels wide, so a click at X 250 falls in column 2.
            var y = e.Y / (int)((float)this.Height / _renderStrategy.Rows);

            //i*j
            var camId = y * _renderStrategy.Columns + x;

            // The grid index is turned into a camera ID by its position in the texture
            // dictionary's enumeration; if it is out of range, the raw grid index is used as the
            // StreamIndex in the lookup below.
            if (camId < this._camIdSizeTexture.Count)
            {
                camId = this._camIdSizeTexture.ElementAt(camId).Key; //cameIDs don't start of zero, therefore we need the camId
                _activeCamera = camId;
            }


            //notify the event

            if (this.NewCameraSelectedEvent != null && _config != null)
            {
                // Flattens the camera windows of every server so the click can be matched against
                // any of them.
                IEnumerable<CameraWindow> cameraWindows = _config.CameraServers
                    .SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows);
                var camw = cameraWindows.FirstOrDefault(w => w.StreamIndex == camId);
                if (camw != null)
                {
                    if (this.NewCameraSelectedEvent != null)
                    {
                        this.NewCameraSelectedEvent(camw, null);
                    }
                    _activeCamera = camw.StreamIndex;
                }
            }
        }

        void glControl1_Resize(object sender, EventArgs e)
        {
            if (!this._glControlLoaded) return;

            // The viewport is updated and the frame redrawn only while the producer lock is held.
            if (LockProducer())
            {
                _renderStrategy.SetViewPort(Size);
                Render();
            }

            ReleaseProducer();
        }

        /// <summary>
        /// Rebuilds _camAzimuth from the configuration, giving each camera window an azimuth by its
        /// position in the flattened window list.
        /// </summary>
        private void CreateAzimuth4ThumbnailCameras(CameraServerConfiguration config)
        {
            _camAzimuth.Clear();
            var cameraWindows = config.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            foreach (CameraWindow cw in cameraWindows)
            {
                // Dictionary.Add throws if two camera windows share a StreamIndex.
                _camAzimuth.Add(cw.StreamIndex,  0);
                _activeCamera = cw.StreamIndex;
            }

            // With zero or one camera every azimuth stays 0.
            var nCams = _camAzimuth.Count;
            //asumming cams are uniformly arranged!
            if (nCams > 1)
            {
                // Spreads cameras 45 degrees apart, centred on the middle index. With 5 cameras,
                // left is 2 and leftmostAzimuth is -90, so positions 0..2 get -90, -45 and 0, and positions
                // 3..4 get 45 and 90.
                var streamIndices = cameraWindows.Select(cw => cw.StreamIndex).ToList();
                var left = nCams / 2;
                var leftmostAzimuth = left * -45;

                // The inclusive bound makes the middle position get 0; with 4 cameras left is 2,
                // so positions 0 to 2 get -90, -45 and 0 and position 3 gets 45.
                for (var i = 0; i <= left; i++)
                {
                    // Positions are mapped to the StreamIndex of the camera at that position.
                    _camAzimuth[streamIndices[i]] = (leftmostAzimuth - i * (-45));
                }

                var right = left + 1;
                var rightStep = 1;
                for (int i = right; i < nCams; i++)
                {
                    _camAzimuth[streamIndices[i]] = (rightStep * 45);
                    rightStep++;
                }
            }
        }

        /// <summary>
        /// Frames that arrive before the GL control has loaded are dropped; otherwise the base
        /// class hands them to SetImages.
        /// </summary>
        public void NewImage(int camID, LordeTec lordeTec)
        {
            if (!_glControlLoaded) return;

            base.NewImage(camID, lordeTec, SetImages);
        }

        public void NewImages(List<Pair<int, LordeTec>> images)
        {
            if (!_glControlLoaded) return;

            base.NewImages(images, SetImages);
        }

        /// <summary>
        /// Uploads every non-null frame first and renders once afterwards, all under the producer
        /// lock.
        /// </summary>
        private void SetImages(List<Pair<int, LordeTec>> images)
        {
            if (LockProducer())
            {
                foreach (var cameraImagePair in images)
                {
                    if (cameraImagePair.second != null)
                    {
                        SetImage(cameraImagePair.first, cameraImagePair.second);
                    }
                }
                Render();
            }

            ReleaseProducer();
        }

        private void SetImage(int camID, LordeTec lordeTec)
        {
            Texture texture = null;
            var size = new Size(lordeTec.Width, lordeTec.Height);

            // A new texture is made when the camera has never been seen or has not been seen at
            // this width and height.
            if (!_camIdSizeTexture.ContainsKey(camID) || !_camIdSizeTexture[camID].ContainsKey(size))
            {
                //if size of camID has changed, create a new texture
                texture = TextureFactory.FromLordeTec(lordeTec);
                if (!_camIdSizeTexture.ContainsKey(camID))
                {
                    _camIdSizeTexture[camID] = new Dictionary<Size, Texture>();
                }
                _camIdSizeTexture[camID][size] = texture; //override the texture if same size
            }
            else
            {
                texture = _camIdSizeTexture[camID][size];
                // A known camera and size reuses its texture and only uploads the new pixel data.
                texture.Upload(lordeTec);
            }

            // The render strategy is pointed at the texture for this size, so a size change makes
            // the camera draw with the new texture.
            _renderStrategy.SetTextureId(camID, texture.TextureID);
            _renderStrategy.GetMesh(camID);
        }

        public Bitmap CaptureScreen()
        {
            return null;
        }

        /// <summary>
        /// Disposes every stored texture and clears the texture and azimuth maps before resetting
        /// the render strategy.
        /// </summary>
        public void ClearRenderStrategies()
        {
            if (LockProducer())
            {
                foreach (var camIDTexture in _camIdSizeTexture)
                {
                    foreach (var sizeText in camIDTexture.Value)
                    {
                        sizeText.Value.Dispose();
                    }
                    camIDTexture.Value.Clear();
                }
                _camIdSizeTexture.Clear();
                _camAzimuth.Clear();
                

                _renderStrategy.ClearRenderStrategy();
            }
            ReleaseProducer();
        }

        private delegate void SetCameraServerConfigurationDelegate(CameraServerConfiguration config);

        /// <summary>
        /// Applies a configuration and redraws inside one producer lock.
        /// </summary>
        public void ReRender(CameraServerConfiguration config)
        {
            if (LockProducer())
            {
                SetCameraServerConfiguration(config);
                Render();
            }

            ReleaseProducer();
        }


        /// <summary>
        /// Painting goes through RenderDisplay so it takes the consumer lock, not the producer
        /// lock.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            RenderDisplay();
        }

        /// <summary>
        /// The viewport is set before each draw so the grid follows the current control size, then
        /// the back buffer is swapped in.
        /// </summary>
        private void Render()
        {
            _renderStrategy.SetViewPort(this.Size);
            _renderStrategy.Render();
            SwapBuffers();
        }

        public void RenderDisplay()
        {
            if (LockConsumer())
            {
                Render();
            }

            ReleaseConsumer();
        }

        /// <summary>
        /// The shader collection is shared and initialized once; the brightness uniform is fixed at
        /// 1 here.
        /// </summary>
        private void glControl1_Load(object sender, EventArgs e)
        {
            if (LockProducer())
            {
                if (!ShaderCollection.Initialized)
                {
                    ShaderCollection.Initialize();
                }

                ShaderCollection.BrightnessShader.SetUniformFloat("brightness", 1f);

                GL.Enable(EnableCap.Texture2D);

                //create default texture to draw before real texture is uploade
                var texture = CreateDefaultTexture(); //it will be disposed by render strategy
               
                // The default texture's ID is given to the strategy to draw before a camera's real
                // frame has been uploaded.
                _renderStrategy.DefaultMaskTextureID = texture.TextureID;
                _renderStrategy.ShaderProgram = ShaderCollection.BrightnessShader;
                _renderStrategy.SetViewPort(this.Size);

                // Set last, so images and resizes are accepted only after the shader and default
                // texture are in place.
                _glControlLoaded = true;
            }
            ReleaseProducer();
        }

        /// <summary>
        /// Builds a 256 by 256 single-channel texture filled with the value 255.
        /// </summary>
        private Texture CreateDefaultTexture()
        {
            var result = new Texture(new Size(256,256), 1);
            var img = new Image<Gray, byte>(256,256, new Gray(255));
            result.Upload(img.MIplImage.imageData);
            return result;
        }
        
        public void SetBrightness(double brightness)
        {
            _brightNess = brightness;
        }

        public void SetColourBound(double min, double max)
        {
        }

        public double GetViewDirection()
        {
            if (_camAzimuth == null || _camAzimuth.Count == 0)
                return 0;

            // Returns 0 when there are no cameras, or when the active camera ID has no entry.
            if (_camAzimuth.ContainsKey(_activeCamera))
            {
                return (_camAzimuth[_activeCamera]);
            }

            return 0;

        }

        public event ViewChangedDelegate ViewChangedEvent;


        public void ReloadCameraServerConfigurationGlobalParameters()
        {
        }
        
        /// <summary>
        /// The lock serializes configuration changes, and a null configuration is ignored.
        /// </summary>
        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            lock (_newCameraServerConfEventLock)
            {
                if (config != null)
                {
                    _config = config;

                    // Old textures and azimuths are cleared before the new azimuths and strategy
                    // configuration are built, so no texture from the previous layout survives.
                    ClearRenderStrategies();

                    CreateAzimuth4ThumbnailCameras(config);
                    _renderStrategy.SetCameraServerConfiguration(config);

                    if (this.LockProducer())
                    {
                        // The strategy processes the new configuration only while the producer
                        // lock is held.
                        _renderStrategy.ProcessCameraServerConfig();
                    }
                    this.ReleaseProducer();
                }
            }
        }

        /// <summary>
        /// The visible camera IDs come straight from the render strategy.
        /// </summary>
        public List<int> GetVisibleCamIDs()
        {
            return _renderStrategy.GetVisibleCamIDs();
        }

        public event VisbleCamIDsChangedDelegate VisibleCamIDsChanged;


        public bool ShowCameraIndicator
        {
            get { return false; }
            set {}
        }

        public event NewImagesUploadedDelegate NewImagesUploadedEvent;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Lock object used only by SetCameraServerConfiguration.
        /// </summary>
        object _newCameraServerConfEventLock = new object();

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ThumbnailView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ThumbnailView";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Raised from the mouse click handler when the clicked position matches a camera window's
        /// StreamIndex.
        /// </summary>
        public event SelectCameraThumbnailDelegate NewCameraSelectedEvent;

        #endregion
    }
}
