// Stand-in for the IDS uEye camera wrapper (the class uEye in the global namespace): no camera is
// ever connected, so none is counted or opened.

/// <summary>
/// The uEye calls the code makes.
/// </summary>
public class uEye
{
    /// <summary>
    /// Sensor description filled by GetSensorInfo.
    /// </summary>
    public struct SENSORINFO
    {
    }

    /// <summary>
    /// No camera: 0 cameras, IS_SUCCESS (0).
    /// </summary>
    public static int GetNumberOfCameras(ref int numberOfCameras)
    {
        numberOfCameras = 0;
        return 0;
    }

    /// <summary>
    /// Messages are accepted but never sent.
    /// </summary>
    public int EnableMessage(int message, int windowHandle)
    {
        return 0;
    }

    /// <summary>
    /// No camera is ever open.
    /// </summary>
    public bool IsOpen()
    {
        return false;
    }

    /// <summary>
    /// No camera: IS_NO_SUCCESS (-1), info left as it is.
    /// </summary>
    public int GetSensorInfo(ref SENSORINFO info)
    {
        return -1;
    }
}
