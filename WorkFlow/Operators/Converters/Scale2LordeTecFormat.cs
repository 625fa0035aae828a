/*
 * Brings an image to a configured target size, by default 1920 by 1080 with three bytes per pixel.
 * Work takes the data of the most recent packet. An image already at the target size is passed on
 * as that same packet, while any other size is resized by linear interpolation into an output
 * buffer owned by this operator. Config, reached through Set with a string dictionary, changes the
 * target and marks the buffer to be rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using WorkFlow.Operators.Interfaces;
using System.Windows.Forms;
using Core.Utils.MeshGenerators;
using System.Security.Cryptography;
using Emgu.Util.TypeEnum;
using OpenTK;

namespace WorkFlow.Operators.Converters
{
    public class Scale2LordeTecFormat : BaseOperator, IHasDictionary, IOperatorModifiable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Scale2LordeTecFormat));

        private bool dirtyFlag = false;
        private bool hasCorretDimensions = false;
        private LordeTec _imageOut;

        private int _width = 1920;
        private int _height = 1080;
        private int _stride = 1920;
        private int _bytesPerChannel = 3; 
        private int _numChannels = 3;

        private LordeTec _imageIn;

        public override void Init(IPacket p)
        {
            if (p == null)
            {
                return;
            }
            switch (p.DataType())
            {
                case "List<Pair<int, LordeTec>>":
                case "LordeTec":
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
            // A packet whose data is not a LordeTec, such as the list type that Init also accepts,
            // yields null here and is never passed through.
            _imageIn = PacketList.Last().Data() as LordeTec;
            hasCorretDimensions = false;
            if (_imageIn != null && _imageIn.Width == _width && _imageIn.Height == _height)
            {
                hasCorretDimensions = true;
                return;
            }

            // The output buffer is built on first use and rebuilt once Config has changed the
            // target.
            if (dirtyFlag || _imageOut == null)
            {
                Create();
            }

            LordeTec();
            
        }

        public override IPacket Result()
        {
            if (hasCorretDimensions)
            {
                IPacket p = PacketList.Last();
                // The passthrough packet is shared with its producer, so its reference count is
                // raised for the new holder.
                p.IncRefCountBy(1);
                return p;
            }
            return new Packet(_imageOut, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec");
        }

        public unsafe void LordeTec()
        {
            LordeTec image = PacketList.Last().Data() as LordeTec;
            if (image == null)
            {
                if (log.IsInfoEnabled) log.Info("could not convert LordeTec");
                return;
            }
            // Pinning both byte arrays keeps their addresses fixed while the native resize reads
            // one and writes the other.
            fixed (byte* ptrData = _imageOut.Data)
            fixed (byte* segmentationData = image.Data)
            {
                try
                {
                    // Each header views pinned bytes as three-channel 8-bit BGR at that buffer's
                    // own width, height and stride. The destination's size comes from _imageOut,
                    // so the input is scaled to fit it.
                    IntPtr ptrImage = new Image<Bgr, Byte>(_imageOut.Width, _imageOut.Height, _imageOut.Stride, new IntPtr(ptrData));
                    IntPtr ptrSegmentation = new Image<Bgr, Byte>(image.Width, image.Height, image.Stride, new IntPtr(segmentationData));
                    CvInvoke.cvResize(ptrSegmentation, ptrImage, Emgu.CV.CvEnum.INTER.CV_INTER_LINEAR);
                }
                catch (Exception ex)
                {
                    if (log.IsWarnEnabled) log.Warn("Could not convert image", ex);
                }
            }
        }

        public void Set<T>(T obj)
        {
            // Only an exact T of IDictionary<string, string> is applied; a concrete Dictionary
            // passed as its own type does not match and is ignored.
            if (typeof(T) == typeof(IDictionary<string, string>))
            {
                Config(obj as IDictionary<string, string>);
            }
        }

        public void Create()
        {
            if (_imageOut != null)
            {
                _imageOut.Data = null;
            }
            _imageOut = new LordeTec();
            _imageOut.Width = _width;
            _imageOut.Height = _height;
            // Each row is three times the larger of stride and width in bytes, and the buffer
            // holds one such row per line of height. For the default 1920 by 1080, that is 5760
            // bytes a row and 6,220,800 bytes in all.
            _imageOut.Stride = Math.Max(_stride, _width) * 3;
            _imageOut.BytesPerChannel = _bytesPerChannel;
            _imageOut.Data = new byte[Math.Max(_stride, _width) * 3 * _height];
        }
        
        public void Config(IDictionary<string, string> dict)
        {
            dirtyFlag = true;
            foreach (KeyValuePair<string, string> pair in dict)
            {
                // Keys are matched case-insensitively and unknown keys are skipped. A value that
                // is not an integer makes int.Parse throw, after dirtyFlag has already been set.
                switch (pair.Key.ToLower())
                {
                    case "width": 
                        _width = int.Parse(pair.Value);
                        break;
                    case "height":
                        _height = int.Parse(pair.Value);
                        break;
                    case "stride":
                        _stride = int.Parse(pair.Value);
                        break;
                    case "bytesperchannel":
                        _bytesPerChannel = int.Parse(pair.Value);
                        break;
                }
            }
        }
    }
}
