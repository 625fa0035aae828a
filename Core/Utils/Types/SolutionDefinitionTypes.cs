namespace Core.Utils.Types
{
    public enum PlayMode
    {
        Start,          //Starts playback at beginning of timeline
        Starting,       //Starts playback at beginning of timeline
        Forward,        //Play forward at speed specified 
        Reverse,        //Play reverse at speed specified
        Stop,           //Stops playback and recording
        Stopping,       //Currently stopping plaback and recording
        Stopped,        //Stopped playback and recording
        Resume,         //Resumes playback at speed specified
        Resumed,        //Resumes playback at speed specified
        Pause,          //Pauses playback and records a temporary reference
        Paused,         //Currently is paused
        Live,           //Stop playback and connect to live stream
        Unknown
    }

    public enum RecordingMode
    {
        Start,
        Stop,
        Resume,
        Pause,
        Running,
        Stopping,
        Stopped,
        Paused,
        Force,
        Forced,
        Unknown,
        LiveStream,
        Playback,
        SaveHighDef,
        Error,
        WaitingForRecording
    }

    public enum SnapShotType
    {
        Camera,
        FullScreen
    }

    /// <summary>
    /// Numbers must stay as listed so values passed to and from the camera library keep their
    /// meaning.
    /// </summary>
    public enum LadybugDataFormat
    {
        LADYBUG_DATAFORMAT_INTERLEAVED = 0,
        LADYBUG_DATAFORMAT_SEQUENTIAL = 1,
        LADYBUG_DATAFORMAT_SEQUENTIAL_JPEG = 2,
        LADYBUG_DATAFORMAT_COLOR_SEP_SEQUENTIAL = 3,
        LADYBUG_DATAFORMAT_COLOR_SEP_SEQUENTIAL_JPEG = 4,
        LADYBUG_DATAFORMAT_SEQUENTIAL_HALF_HEIGHT = 5,
        LADYBUG_DATAFORMAT_COLOR_SEP_SEQUENTIAL_HALF_HEIGHT_JPEG = 6,
        /// <summary>
        /// This counts the real formats; it and the entries after it are markers, not formats.
        /// </summary>
        LADYBUG_NUM_DATAFORMATS = 7,
        LADYBUG_DATAFORMAT_ANY = 8,
        /// <summary>
        /// Pins the enum to a 32-bit size.
        /// </summary>
        LADYBUG_DATAFORMAT_FORCE_QUADLET = 2147483647
    }

    /// <summary>
    /// The same numbering rule applies here.
    /// </summary>
    public enum LadybugResolution
    {
        LADYBUG_RESOLUTION_128x96 = 0,
        LADYBUG_RESOLUTION_256x192 = 1,
        LADYBUG_RESOLUTION_512x384 = 2,
        LADYBUG_RESOLUTION_640x480 = 3,
        LADYBUG_RESOLUTION_1024x768 = 4,
        LADYBUG_RESOLUTION_1216x1216 = 5,
        LADYBUG_RESOLUTION_1616x1216 = 6,
        LADYBUG_RESOLUTION_1600x1200 = 7,
        LADYBUG_RESOLUTION_1616x1232 = 8,
        /// <summary>
        /// This counts the real resolutions; it and the entries after it are markers, not sizes.
        /// </summary>
        LADYBUG_NUM_RESOLUTIONS = 9,
        LADYBUG_RESOLUTION_ANY = 10,
        LADYBUG_RESOLUTION_FORCE_QUADLET = 2147483647
    }

    public enum GotoFrameModes
    {
        FirstFrame = 0,
        LastFrame = 1,
        NextFrame = 2,
        PreviousFrame = 3,
        SkipFrames = 4,
        IndexedFrame = 5,
        CurrentFrame = 6,
        GuidFrame = 7,
        GotoNextFrameWithObject = 8,
        GotoPrevFrameWithObject = 9
    }
    
    /// <summary>
    /// Flag-like values: 0x100 bits mark three channels, 0x1000 bits mark four, and the low bit
    /// marks red-first order.
    /// </summary>
    public enum LordeTecFormat
    {
        Gray = 0x00,
        Bgr = 0x100,
        Rgb = 0x101,
        Bgra = 0x1000,
        Rgba = 0x1001,
        OpenGLTexture = 0x1010
    }

    public enum IPlayDirection
    {
        PlayReverse,
        PlayForward,
        PlayStopped
    }
}
