// Stand-in for VCamCOMLib (the VCam virtual webcam COM library): settings and frames are taken and
// shown nowhere, no virtual webcam appears.
namespace VCamCOMLib
{
    /// <summary>
    /// The virtual camera's interface.
    /// </summary>
    public interface VCamSDK
    {
        /// <summary>Sets the licence code.</summary>
        void SetLicenseCode(string code);

        /// <summary>Sets the name the webcam shows under.</summary>
        void SetVCamDeviceName(string name);

        /// <summary>Picks one of the SDK's preset video sizes by index.</summary>
        void ChangeDefaultVideoSize(byte sizeIndex);

        /// <summary>Sets (or clears) a custom video size.</summary>
        void SetCustomSize(bool enable, uint width, uint height);

        /// <summary>Sets the frame rate.</summary>
        void ChangeDefaultFPS(int fps);

        /// <summary>Shows one packed RGB24 frame of the given size.</summary>
        void PlayBufferEx(byte[] rgb24, uint width, uint height);
    }

    /// <summary>
    /// The virtual camera; every call is accepted and has no effect.
    /// </summary>
    public class VCamSDKClass : VCamSDK
    {
        /// <inheritdoc/>
        public void SetLicenseCode(string code)
        {
        }

        /// <inheritdoc/>
        public void SetVCamDeviceName(string name)
        {
        }

        /// <inheritdoc/>
        public void ChangeDefaultVideoSize(byte sizeIndex)
        {
        }

        /// <inheritdoc/>
        public void SetCustomSize(bool enable, uint width, uint height)
        {
        }

        /// <inheritdoc/>
        public void ChangeDefaultFPS(int fps)
        {
        }

        /// <inheritdoc/>
        public void PlayBufferEx(byte[] rgb24, uint width, uint height)
        {
        }
    }
}
