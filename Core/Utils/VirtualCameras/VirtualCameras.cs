/*
 * Wraps a COM virtual camera object so managed code can push 24-bit frames to it, alongside a
 * settings class that holds a user-scoped license code. A VirtualCamera is built from one of the
 * fixed VirtualCameraResolution presets. Its constructor applies the license code when it is
 * non-empty, then the preset's size code, the preset's width and height as a custom size, and a
 * frame rate of 10. Frames then flow through Update: the stride and Bitmap overloads copy pixels
 * into a packed buffer with the rows reversed, and all overloads end in the raw-buffer one, which
 * hands the bytes to PlayBufferEx with the preset's dimensions.
 */
using System;
using System.Runtime.InteropServices;
using VCamCOMLib;
using log4net;

namespace Core.Utils.VirtualCameras.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so reads and writes from several threads are serialized;
        /// the single wrapped instance is shared through Default.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// User-scoped, so a saved change applies per user. The constructors treat an empty string
        /// as no license and skip SetLicenseCode.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12345678")]
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string VCAM_REGISTRATIONCODE {
            get {
                return ((string)(this["VCAM_REGISTRATIONCODE"]));
            }
            set {
                this["VCAM_REGISTRATIONCODE"] = value;
            }
        }
    }
}

namespace Core.Utils.VirtualCameras
{
    public class VirtualCamera
    {
        /// <summary>
        /// Created once per camera in a constructor; every Update overload ends in a call on it.
        /// </summary>
        private VCamSDK _vcam;
        
        private static readonly ILog log = LogManager.GetLogger(typeof(VirtualCamera));

        /// <summary>
        /// Closed set of presets: the private constructor means only the static fields below exist.
        /// Each pairs the SDK's size code with the width and height sent alongside it.
        /// </summary>
        public class VirtualCameraResolution
        {
            private byte _vcamvideosize;
            private UInt32 _width;
            private UInt32 _height;

            private VirtualCameraResolution(byte vcamvideosize, uint width, uint height)
            {
                _vcamvideosize = vcamvideosize;
                _width = width;
                _height = height;
            }

            /// <summary>
            /// Internal, so only this assembly passes the code to ChangeDefaultVideoSize; other
            /// callers see just Width and Height.
            /// </summary>
            internal byte VCamVideoSize { get { return _vcamvideosize; } }

            public UInt32 Width { get { return _width; } }
            public UInt32 Height { get { return _height; } }

            /// <summary>
            /// Size codes run from 0 to 15 in the order listed.
            /// </summary>
            public static VirtualCameraResolution FORMAT_128x96 = new VirtualCameraResolution(0, 128, 96);
            public static VirtualCameraResolution FORMAT_176x144 = new VirtualCameraResolution(1, 176, 144);
            public static VirtualCameraResolution FORMAT_320x240 = new VirtualCameraResolution(2, 320, 240);
            public static VirtualCameraResolution FORMAT_352x240 = new VirtualCameraResolution(3, 352, 240);
            public static VirtualCameraResolution FORMAT_352x288 = new VirtualCameraResolution(4, 352, 288);
            public static VirtualCameraResolution FORMAT_640x480 = new VirtualCameraResolution(5, 640, 480);
            public static VirtualCameraResolution FORMAT_720x480 = new VirtualCameraResolution(6, 720, 480);
            public static VirtualCameraResolution FORMAT_720x576 = new VirtualCameraResolution(7, 720, 576);
            public static VirtualCameraResolution FORMAT_800x600 = new VirtualCameraResolution(8, 800, 600);
            public static VirtualCameraResolution FORMAT_1024x768 = new VirtualCameraResolution(9, 1024, 768);
            public static VirtualCameraResolution FORMAT_1280x960 = new VirtualCameraResolution(10, 1280, 960);
            public static VirtualCameraResolution FORMAT_1280x1024 = new VirtualCameraResolution(11, 1280, 1024);
            public static VirtualCameraResolution FORMAT_1366x768 = new VirtualCameraResolution(12, 1366, 768);
            public static VirtualCameraResolution FORMAT_1440x900 = new VirtualCameraResolution(13, 1440, 900);
            public static VirtualCameraResolution FORMAT_1600x1200 = new VirtualCameraResolution(14, 1600, 1200);
            public static VirtualCameraResolution FORMAT_1920x1080 = new VirtualCameraResolution(15, 1920, 1080);
        }

        /// <summary>
        /// Set once by a constructor. Every Update overload sends frames with these dimensions, so
        /// incoming frames have to match them.
        /// </summary>
        VirtualCameraResolution _resolution;

        public VirtualCameraResolution Resolution
        {
            get
            {
                if (log.IsDebugEnabled)
                {
                    log.Debug("Resolution Get");
                }
                return _resolution;
            }
        }

        string _name;

        public VirtualCamera(VirtualCameraResolution resolution)
        {
            if (log.IsDebugEnabled)
            {
                // The message logs height before width.
                log.Debug("constructor (" + resolution.Height + " x " + resolution.Width + ")");
            }
            // Only this constructor turns a COM creation failure into a plain Exception asking for
            // VCamCOM.dll to be registered, after logging the failure at warn level. The named
            // constructor lets COMException propagate.
            try
            {
                _vcam = new VCamSDKClass();
            }
            catch (System.Runtime.InteropServices.COMException err)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("Error creating virualcamera:" + err.Message, err);
                }
                throw new System.Exception("Please register the file: VCamCOM.dll with 'regsvr32 VCamCOM.dll'");
            }

            _resolution = resolution;
            // An empty code skips licensing; a null value would throw here on Length.
            if (Properties.Settings.Default.VCAM_REGISTRATIONCODE.Length > 0)
            {
                _vcam.SetLicenseCode(Properties.Settings.Default.VCAM_REGISTRATIONCODE);
            }
            // Both the preset code and the explicit custom size are sent. The frame rate is then
            // fixed at 10 for every camera.
            _vcam.ChangeDefaultVideoSize(resolution.VCamVideoSize);
            _vcam.SetCustomSize(true, resolution.Width, resolution.Height);

            _vcam.ChangeDefaultFPS(10);
        }

        public VirtualCamera(string name, VirtualCameraResolution resolution)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("constructor: " + name + " (" + resolution.Height + " x " + resolution.Width + ")");
            }
            _vcam = new VCamSDKClass();
            _name = name;
            _resolution = resolution;

            if (Properties.Settings.Default.VCAM_REGISTRATIONCODE.Length > 0)
            {
                _vcam.SetLicenseCode(Properties.Settings.Default.VCAM_REGISTRATIONCODE);
            }
            // The device name is set before size and rate; otherwise the steps match the unnamed
            // constructor.
            _vcam.SetVCamDeviceName(name);
            _vcam.ChangeDefaultVideoSize(resolution.VCamVideoSize);
            _vcam.SetCustomSize(true, resolution.Width, resolution.Height);

            _vcam.ChangeDefaultFPS(10);
        }

        public void Update(byte[] rgb24buffer)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("void Update(byte[] rgb24buffer)");
            }
            // The buffer is expected to hold Width*Height*3 packed bytes with no row padding, as
            // the other overloads produce; for FORMAT_640x480 that is 921600 bytes.
            _vcam.PlayBufferEx(rgb24buffer, _resolution.Width, _resolution.Height);
        }

        public void Update(byte[] rgb24buffer, int stride)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("void Update(byte[] rgb24buffer, int stride)");
            }

            // Packed output: width*3 bytes per row and no padding.
            byte[] dest = new byte[_resolution.Height * _resolution.Width * 3];

            for (int row = 0; row < _resolution.Height; row++)
            {
                for (int col = 0; col < _resolution.Width; col++)
                {
                    // Source rows are read from the bottom up, so the image is flipped vertically
                    // and any padding at row ends is dropped. For 320x240 with stride 960, row 0
                    // col 1 reads source index 239*960+3 = 229443 and writes dest index 3.
                    int idx_src = ((int)_resolution.Height - row - 1) * stride + (col * 3);

                    int idx_dest = row * (int)(_resolution.Width * 3) + (col * 3);

                    // The three bytes of each pixel are copied in their existing order; no channel
                    // swap happens.
                    dest[idx_dest + 0] = rgb24buffer[idx_src + 0];
                    dest[idx_dest + 1] = rgb24buffer[idx_src + 1];
                    dest[idx_dest + 2] = rgb24buffer[idx_src + 2];
                }
            }

            this.Update(dest);
        }

        public unsafe void Update(System.Drawing.Bitmap bmp)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("void Update(System.Drawing.Bitmap bmp)");
            }

            // Sized from the bitmap, but the final Update sends Resolution's width and height, so
            // the bitmap should match the camera's preset.
            byte[] dest = new byte[bmp.Height * bmp.Width * 3];


            // Requesting Format24bppRgb makes GDI+ expose 3 bytes per pixel whatever the bitmap's
            // own format, so the col*3 indexing holds. Stride is the padded row length.
            System.Drawing.Imaging.BitmapData bmd = bmp.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(), bmp.Size),
                System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            byte* p = (byte*)(void*)bmd.Scan0;

            for (int row = 0; row < bmp.Height; row++)
            {
                for (int col = 0; col < bmp.Width; col++)
                {
                    // Same bottom-up row flip as the stride overload, reading through the locked
                    // pointer instead of an array.
                    int idx_src = (bmp.Height - row - 1) * bmd.Stride + (col * 3);

                    int idx_dest = row * (bmp.Width * 3) + (col * 3);

                    dest[idx_dest + 0] = *(p + idx_src + 0);
                    dest[idx_dest + 1] = *(p + idx_src + 1);
                    dest[idx_dest + 2] = *(p + idx_src + 2);
                }
            }

            // Unlocked once the copy is done, before the COM call.
            bmp.UnlockBits(bmd);

            this.Update(dest);

        }

        /// <summary>
        /// STAThread puts the thread in a single-threaded COM apartment before the COM object is
        /// created. Main is a test loop that never exits, alternately pushing bw.bmp and color.bmp
        /// from the working directory; both should be 1920x1080 to match the preset.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            VirtualCamera camera = new VirtualCamera(VirtualCameraResolution.FORMAT_1920x1080);
            while (true)
            {
                System.Drawing.Bitmap bmp = System.Drawing.Image.FromFile("bw.bmp") as System.Drawing.Bitmap;
                camera.Update(bmp);
                // Each bitmap is disposed right after its frame is sent, since a new one is loaded
                // on every pass.
                bmp.Dispose();
                if (log.IsDebugEnabled)
                {
                    log.Debug("done uploading black/white");
                }

                bmp = System.Drawing.Image.FromFile("color.bmp") as System.Drawing.Bitmap;
                camera.Update(bmp);
                bmp.Dispose();
                if (log.IsDebugEnabled)
                {
                    log.Debug("done uploading color");
                }
            }
        }
    }
}
