using System;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.Structure;
using System.Drawing;
using System.Runtime;
namespace WorkFlow.Operators.OpenCV
{
    /// <summary>
    /// Waits for two packets, a face-box map keyed by frame id and the frame list. They can arrive
    /// in either order, and Ready is flagged only once both are held.
    /// </summary>
    class Blur : BaseOperator
    {
        private Dictionary<int, List<Rectangle>> _faces;
        private List<Pair<int, LordeTec>> _images;
        private Image<Bgr, Byte> _imgRef;
        private IPacket _original;

        public override void Init(IPacket p)
        {

            if (p == null)
                return;

            if (p.Data() == null)
                p.Release();

            switch (p.DataType())
            {
                case "Dictionary<int, List<Rectangle>>":
                    _faces = p.Data() as Dictionary<int, List<Rectangle>>;
                    base.PacketList.Add(p);
                    break;
                case "List<Pair<int, LordeTec>>":
                    _images = p.Data() as List<Pair<int, LordeTec>>;
                    base.PacketList.Add(p);
                    // The frame packet itself is passed on by Result, so faces are obscured
                    // directly in its pixel buffers.
                    _original = p;
                    break;
                default:
                    p.Release();
                    break;
            }

            //Flags __ready if I already have all the data to run
            if (_faces != null && _images != null)
                base.Ready();
        }

        public override void Work()
        {
            const int blurDegree = 20;
            int stride;
            foreach (Pair<int, LordeTec> image in _images)
            {

                // Frames with no entry in the face map pass through unchanged.
                if (_faces.ContainsKey(image.first))
                {
                    //Stride is how many bytes there are per "start" of a line
                    //if the width != stride, there is padding at the end
                    //so we need to take it into account
                    //remember that each pointer indexed by PINNED x will have 3 bytes that correspond to BGR for opencv
                    //so the jump means 3 bytes altogether.
                    stride = image.second.Width == image.second.Stride ? 3 * image.second.Width : image.second.Stride;
                    unsafe
                    {
                        fixed (byte* p = image.second.Data)
                        {
                            // The Emgu image wraps the pinned buffer without copying it. It is
                            // only valid inside the fixed block, and every edit lands in the
                            // frame's own data.
                            _imgRef = new Image<Bgr,byte>(image.second.Width, image.second.Height, stride, (IntPtr)p);
                            foreach (Rectangle face in _faces[image.first])
                            {
                                // Setting the ROI limits the in-place erosion to this face box,
                                // which is run for blurDegree iterations.
                                _imgRef.ROI = face;
                                _imgRef._Erode(blurDegree);
                            }
                        }
                    }
                }
            }

        }

        public override IPacket Result()
        {
            // Adds a reference for the next consumer. The fields are then cleared so a later Init
            // must supply both inputs again before Ready.
            _original.IncRefCountBy(1);
            _faces = null;
            _images = null;
            return _original;
        }
    }
}
