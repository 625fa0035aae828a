/*
 * Declares the callback signatures the configuration forms and controls use to report changes,
 * such as a new camera order or blend width, to their owner.
 */
using System.Collections.Generic;
using Core.Models.Types;

namespace Core.Utils.GenericHelpForms
{
    public delegate void SettingsChangedDelegate(CameraServerConfiguration config);

    /// <summary>
    /// Passes the new blend width together with the camera windows it applies to.
    /// </summary>
    public delegate void BlendWidthChangedDelegate(int blendWidth, IEnumerable<CameraWindow> cameraWindows);

    public delegate void ShowAxisDelegate(bool show);

    public delegate void ShowCameraIndicatorDelegate(bool show);

    public delegate void SetUserDefinedAckListDelegate(bool useUserDefinedAckList);

    public delegate void SaveCameraServerConfigurationDelegate(CameraServerConfiguration cfg);

    public delegate void SetJpegDecodingSettingsDelegate(int scaleFactor, bool onePass, bool doSmoothen);

    public delegate void CreateVirtualCamDelegate();

    public delegate void CameraOrderChangedDelegate(List<CameraWindow> cameraWindows);

    public delegate void SetCrossLayerDisplayRendererDelegate(bool enable);
}
