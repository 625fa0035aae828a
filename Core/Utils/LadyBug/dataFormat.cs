/*
 * Classifies LadybugDataFormat values into groups using switch statements or equality chains:
 * supported by the stream controller, half height, uncompressed raw, JPEG, 12-bit and high bit
 * depth. Every format that isImplemented accepts falls into exactly one of isUncompressed or
 * isJPEG, and each half-height variant pairs with a full-height one. Any enum value a predicate
 * does not list yields false, so a newly added format is rejected until each switch is updated.
 */
namespace Core.Utils.LadyBug
{
    public static class dataFormat
    {
        /// <summary>
        /// Test to see if the stream controller supports
        /// this format.
        /// </summary>
        public static bool isImplemented(LadybugDataFormat format)
        {
            // Twelve formats pass. Six are raw (8, 12 and 16 bit, full and half height) and six
            // are colour-separated JPEG. Anything else, including undefined enum values, falls to
            // default.
            switch (format)
            {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12_PROCESSED:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12_PROCESSED:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the HALF_HEIGHT members of the supported set return true. For example,
        /// COLOR_SEP_HALF_HEIGHT_JPEG12 is true here, while COLOR_SEP_JPEG12 is false.
        /// </summary>
        public static bool isHalfHeight(LadybugDataFormat format)
        {
            switch (format)
            {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12_PROCESSED:
                    return true;
                default:
                    return false;
            }
        }

        public static bool isUncompressed(LadybugDataFormat format)
        {
            // No default label is needed, because unmatched values fall out of the switch to the
            // return false below.
            switch (format)
            {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16:
                    return true;
            }

            return false;
        }

        public static bool isJPEG(LadybugDataFormat format)
        {
            switch (format)
            {
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG8:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12_PROCESSED:
                case LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12_PROCESSED:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Both raw and JPEG 12-bit variants count, including the PROCESSED JPEG formats, while
        /// RAW16 does not.
        /// </summary>
        public static bool is12bit(LadybugDataFormat format)
        {
            return (format == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW12 ||
                    format == LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW12 ||
                    format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12 ||
                    format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12 ||
                    format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_JPEG12_PROCESSED ||
                    format == LadybugDataFormat.LADYBUG_DATAFORMAT_COLOR_SEP_HALF_HEIGHT_JPEG12_PROCESSED);
        }
    
        /// <summary>
        /// Returns true for the RAW16 formats plus everything is12bit accepts. Among supported
        /// formats, only the four 8-bit ones return false. For example, HALF_HEIGHT_RAW12 fails the
        /// RAW16 test but is12bit returns true, so the result is true.
        /// </summary>
        public static bool isHighBitDepth(LadybugDataFormat format)
        {
            return
                (format == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16 || format == LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16)
                ||
                is12bit(format);
        }
    }

}
