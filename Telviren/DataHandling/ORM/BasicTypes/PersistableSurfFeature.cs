/*
 * Stores one detected keypoint for a camera frame: its image coordinates, descriptor vector,
 * angle, octave, response, size and class id, plus a colour as three ints. All members are plain
 * settable properties.
 */
namespace Telviren.DataHandling.ORM.BasicTypes
{
    public class PersistableSurfFeature
    {
        public long Id
        {
            get;
            set;
        }

        public long FrameId
        {
            get;
            set;
        }

        public long CamId
        {
            get;
            set;
        }

        public float X
        {
            get;
            set;
        }

        public float Y
        {
            get;
            set;
        }

        /// <summary>
        /// Starts null, and its length is not fixed by this type.
        /// </summary>
        public float[] Descriptor
        {
            get;
            set;
        }

        public float Angle
        {
            get;
            set;
        }

        public int ClassId
        {
            get;
            set;
        }

        public int Octave
        {
            get;
            set;
        }

        public float Response
        {
            get;
            set;
        }

        public float Size
        {
            get;
            set;
        }

        /// <summary>
        /// Red, Green and Blue are ints, so values outside 0–255 are representable; no clamping
        /// happens here.
        /// </summary>
        public int Red
        {
            get;
            set;
        }

        public int Green
        {
            get;
            set;
        }

        public int Blue
        {
            get;
            set;
        }
    }
}
