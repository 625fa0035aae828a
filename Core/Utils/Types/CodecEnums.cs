namespace Core.Utils.Types
{
    /// <summary>
    /// The codec of a stream, numbered as FFmpeg numbers its codec ids.
    /// </summary>
    public enum CodecID
    {
        CODEC_ID_NONE = 0,
        MJPEG = 8,
        MPEG4 = 13,
        RAWVIDEO = 14,
        H264 = 28,
        PCM_S16LE = 0x10000,
        PCM_S8 = 0x10004
    }

    /// <summary>
    /// The kind of media a codec carries, numbered as FFmpeg's media types.
    /// </summary>
    public enum CodecType
    {
        AVMEDIA_TYPE_UNKNOWN = -1,
        AVMEDIA_TYPE_VIDEO = 0,
        AVMEDIA_TYPE_AUDIO = 1
    }

    /// <summary>
    /// The pixel layout of raw video, numbered as FFmpeg's pixel formats; HORUSDEPTH is the
    /// 16 bit depth map of the recorder.
    /// </summary>
    public enum PixelFormat
    {
        PIX_FMT_NONE = -1,
        PIX_FMT_YUV420P = 0,
        PIX_FMT_RGB24 = 2,
        PIX_FMT_BGR24 = 3,
        PIX_FMT_GRAY8 = 8,
        PIX_FMT_RGBA = 26,
        PIX_FMT_BGRA = 28,
        PIX_FMT_GRAY16BE = 29,
        PIX_FMT_GRAY16LE = 30,
        PIX_FMT_HORUSDEPTH = 1000
    }
}
