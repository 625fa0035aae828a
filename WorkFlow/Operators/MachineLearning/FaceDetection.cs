/*
 * Finds faces in each camera image of an incoming list of (camera id, LordeTec) pairs and
 * publishes them as a dictionary from camera id to the face rectangles found. Init queues matching
 * packets, Work reads only the most recently queued one, and Result wraps whatever the latest Work
 * call built.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using Core.MachineLearning.Detection.FaceDetection;
using Core.Utils.Types;


using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;
namespace WorkFlow.Operators.MachineLearning
{
    class FaceDetection : BaseOperator
    {

        private List<Size> _faces;
        Dictionary<int, List<Rectangle>> _facesPerCam = null;
        FaceDetector _detector;

        public override void Init(IPacket p)
        {
            if (p == null) return;
            if (p.Data() == null)
            {
                p.Release();
                return;
            }

            // The choice rests on the packet's declared type string, not its runtime type; a
            // packet with any other type string is released and never queued.
            switch (p.DataType())
            {
                case "List<Pair<int, LordeTec>>":
                    PacketList.Add(p);
                    Ready();
                    break;

                default:
                    p.Release();
                    break;
            }
        }

        public override void Work()
        {
            // A fresh dictionary on each call keeps faces from an earlier packet out of the next
            // Result.
            _facesPerCam = new Dictionary<int, List<Rectangle>>();
            // The detector is built once, on the first Work call, from a cascade file expected in
            // the same directory as this operator's assembly; while that file is missing, every
            // Work call throws.
            if(_detector==null)
            {
                var fileLocation= new FileInfo(GetType().Assembly.Location);
                var config = new FileInfo(Path.Combine(fileLocation.DirectoryName, "haarcascade_frontalface_alt2.xml"));

                if(!config.Exists)
                {
                    throw new FileNotFoundException("Could not load the facedetection config file", config.FullName);
                }
                _detector = new FaceDetector(config.FullName);
            }
            var pairs = PacketList.Last().Data() as List<Pair<int, LordeTec>>;
            foreach(var pair in pairs)
            {
                var facesDetected=_detector.Find(pair.second);
                // A camera with no faces gets no entry at all rather than an empty list;
                // Dictionary.Add throws if the same camera id appears twice in one packet.
                if (facesDetected.Count > 0)
                {
                    _facesPerCam.Add(pair.first, facesDetected);
                }
            }
        }


        public override IPacket Result()
        {
            // The payload is labelled with a type string in the same style as the one Init
            // accepts.
            return new Packet(_facesPerCam, Packet.DISPOSE_TYPE.SKIP, "Dictionary<int, List<Rectangle>>");
        }
    }
}
