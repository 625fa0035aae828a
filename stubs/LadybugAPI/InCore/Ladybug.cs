// Stand-in for the Ladybug SDK's API calls. Contexts are plain handles that no device stands behind:
// creating and destroying them succeeds, every call that needs the SDK's calibration, stream reading,
// image processing or OpenGL output returns LADYBUG_FAILED and leaves its out values empty.
// Compiled into Core (not into the LadybugAPI stand-in) because it names LadybugError, LadybugImage
// and the other SDK types that Core.Utils.LadyBug declares.
using System;
using System.Threading;

namespace Core.Utils.LadyBug
{
    /// <summary>
    /// The Ladybug SDK functions the code calls.
    /// </summary>
    public static unsafe class Ladybug
    {
        private const LadybugError Unavailable = LadybugError.LADYBUG_FAILED;

        private static long _lastHandle;

        /// <summary>
        /// Hands out a new non-zero context handle.
        /// </summary>
        public static LadybugError CreateContext(out IntPtr context)
        {
            context = NewHandle();
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// Clears the handle.
        /// </summary>
        public static LadybugError DestroyContext(ref IntPtr context)
        {
            context = IntPtr.Zero;
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// Hands out a new non-zero stream context handle.
        /// </summary>
        public static LadybugError CreateStreamContext(out IntPtr streamContext)
        {
            streamContext = NewHandle();
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// Clears the handle.
        /// </summary>
        public static LadybugError DestroyStreamContext(ref IntPtr streamContext)
        {
            streamContext = IntPtr.Zero;
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// Stream files can't be read: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError InitializeStreamForReading(IntPtr streamContext, string fileName, bool asyncRead)
        {
            return Unavailable;
        }

        /// <summary>
        /// No stream is open: LADYBUG_FAILED, nothing written.
        /// </summary>
        public static LadybugError GetStreamConfigFile(IntPtr streamContext, string fileName)
        {
            return Unavailable;
        }

        /// <summary>
        /// No stream is open: LADYBUG_FAILED and an empty image.
        /// </summary>
        public static LadybugError ReadImageFromStream(IntPtr streamContext, out LadybugImage image)
        {
            image = new LadybugImage();
            return Unavailable;
        }

        /// <summary>
        /// No stream is open: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError GoToImage(IntPtr streamContext, uint imageNo)
        {
            return Unavailable;
        }

        /// <summary>
        /// Calibration files can't be loaded: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError LoadConfig(IntPtr context, string fileName)
        {
            return Unavailable;
        }

        /// <summary>
        /// No calibration: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError InitializeAlphaMasks(IntPtr context, uint cols, uint rows, bool highQuality)
        {
            return Unavailable;
        }

        /// <summary>
        /// No calibration: LADYBUG_FAILED and a null mask.
        /// </summary>
        public static LadybugError GetAlphaMask(IntPtr context, uint camera, uint width, uint height, out byte* mask)
        {
            mask = null;
            return Unavailable;
        }

        /// <summary>
        /// No calibration: LADYBUG_FAILED and a null map.
        /// </summary>
        public static LadybugError Get3dMap(IntPtr context, uint camera, uint cols, uint rows, uint imageCols, uint imageRows, bool mapRectifiedImage, out LadybugImage3d* image)
        {
            image = null;
            return Unavailable;
        }

        /// <summary>
        /// A context takes the setting: LADYBUG_OK (nothing is processed with it).
        /// </summary>
        public static LadybugError SetColorProcessingMethod(IntPtr context, LadybugColorProcessingMethod method)
        {
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// A context takes the setting: LADYBUG_OK (nothing is processed with it).
        /// </summary>
        public static LadybugError SetFalloffCorrectionFlag(IntPtr context, bool enable)
        {
            return LadybugError.LADYBUG_OK;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED, buffers untouched.
        /// </summary>
        public static LadybugError ConvertImage(IntPtr context, ref LadybugImage image, byte** buffers, LadybugPixelFormat format)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED, parameters left as they are.
        /// </summary>
        public static LadybugError GetAdjustmentParameters(IntPtr context, ref LadybugAdjustmentParameters parameters)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError SetAdjustmentParameters(IntPtr context, ref LadybugAdjustmentParameters parameters)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED, parameters left as they are.
        /// </summary>
        public static LadybugError GetToneMappingParams(IntPtr context, ref LadybugToneMappingParams parameters)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError SetToneMappingParams(IntPtr context, ref LadybugToneMappingParams parameters)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED, flag left as it is.
        /// </summary>
        public static LadybugError GetSharpening(IntPtr context, ref bool enabled)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError SetSharpening(IntPtr context, bool enabled)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED, flag left as it is.
        /// </summary>
        public static LadybugError GetFalseColorRemoval(IntPtr context, ref bool enabled)
        {
            return Unavailable;
        }

        /// <summary>
        /// No image processing: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError SetFalseColorRemoval(IntPtr context, bool enabled)
        {
            return Unavailable;
        }

        /// <summary>
        /// No renderer: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError ConfigureOutputImages(IntPtr context, uint outputImages)
        {
            return Unavailable;
        }

        /// <summary>
        /// No renderer: LADYBUG_FAILED.
        /// </summary>
        public static LadybugError SetDisplayWindow(IntPtr context)
        {
            return Unavailable;
        }

        /// <summary>
        /// No renderer: LADYBUG_FAILED, buffers untouched.
        /// </summary>
        public static LadybugError UpdateTextures(IntPtr context, uint count, byte** buffers, LadybugPixelFormat format)
        {
            return Unavailable;
        }

        /// <summary>
        /// No renderer: LADYBUG_FAILED, texture pointer and sizes left as they are.
        /// </summary>
        public static LadybugError GetOpenGLTextureID(IntPtr context, LadybugOutputImage image, ref uint* textureId, ref float maxU, ref float maxV)
        {
            return Unavailable;
        }

        private static IntPtr NewHandle()
        {
            return new IntPtr(Interlocked.Increment(ref _lastHandle));
        }
    }
}
