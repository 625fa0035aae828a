// Stand-in for Emgu CV 2.x (Emgu.CV.CvEnum): the enumeration values the project names.
using System;

namespace Emgu.CV.CvEnum
{
    /// <summary>Flip directions.</summary>
    [Flags]
    public enum FLIP
    {
        /// <summary>No flip.</summary>
        NONE = 0,
        /// <summary>Mirror left to right.</summary>
        HORIZONTAL = 1,
        /// <summary>Upside down.</summary>
        VERTICAL = 2
    }

    /// <summary>Interpolation methods.</summary>
    public enum INTER
    {
        /// <summary>Nearest neighbour.</summary>
        CV_INTER_NN = 0,
        /// <summary>Bilinear.</summary>
        CV_INTER_LINEAR = 1
    }

    /// <summary>Warp flags, added to an interpolation method.</summary>
    public enum WARP
    {
        /// <summary>Pixels that map outside the source get the fill value.</summary>
        CV_WARP_FILL_OUTLIERS = 8
    }

    /// <summary>Normalisation types.</summary>
    public enum NORM_TYPE
    {
        /// <summary>Linear stretch of the minimum and maximum to the given range.</summary>
        CV_MINMAX = 32
    }

    /// <summary>Font faces.</summary>
    public enum FONT
    {
        /// <summary>Small sans-serif font.</summary>
        CV_FONT_HERSHEY_PLAIN = 1
    }

    /// <summary>Camera calibration flags.</summary>
    public enum CALIB_TYPE
    {
        /// <summary>No flag.</summary>
        DEFAULT = 0
    }

    /// <summary>Chessboard search flags.</summary>
    [Flags]
    public enum CALIB_CB_TYPE
    {
        /// <summary>Adaptive threshold.</summary>
        ADAPTIVE_THRESH = 1,
        /// <summary>Reject false quads.</summary>
        FILTER_QUADS = 4
    }

    /// <summary>Haar detection flags.</summary>
    public enum HAAR_DETECTION_TYPE
    {
        /// <summary>Skip flat regions.</summary>
        DO_CANNY_PRUNING = 1
    }
}
