/*
 * Takes the newest packet typed "LordeTec", flips its BGR pixels left to right, and outputs the
 * result as a new LordeTec with the same size, format and stride. Init must accept a packet before
 * Work runs. Result returns null if Work never completed.
 */
using System;
using System.Linq;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using Emgu.CV;
using Emgu.CV.Structure;

namespace WorkFlow.Operators.OpenCV
{
    class HorizontalFlip : BaseOperator
    {
        private LordeTec _flipped;

        public override void Init(IPacket p)
        {
            if (p == null)
                return;

            // Packets of any other type are ignored and never added to PacketList.
            if ( ! ("LordeTec".Equals(p.DataType())) )
            {
                //not my type
                return;
            }

            //LordeTec data type is good. i know how to do it..
            base.PacketList.Add(p);
            base.Ready();
        }

        public override void Work()
        {
            // Last() throws on an empty PacketList, so only the most recently accepted packet is
            // flipped.
            LordeTec original = PacketList.Last().Data() as LordeTec;

            if (original == null)
            {
                System.Console.WriteLine("HorizontalFlip :: could not convert LordeTec");
                return;
            }

            _flipped = new LordeTec();
            _flipped.BytesPerChannel = original.BytesPerChannel;
            _flipped.Format = original.Format;
            _flipped.Height = original.Height;
            _flipped.Stride = original.Stride;
            _flipped.Width = original.Width;

            unsafe
            {
                // Pinning keeps the array in place while src reads through its pointer.
                fixed (byte* m = original.Data)
                {
                    Image<Bgr, byte> src = new Image<Bgr, byte>(_flipped.Width, _flipped.Height, _flipped.Stride, (IntPtr)m);
                    Image<Bgr, byte> dst = src.Flip(Emgu.CV.CvEnum.FLIP.HORIZONTAL);
                    _flipped.Data = dst.Bytes;
                }
            }
        }

        public override IPacket Result()
        {
            //package the image, send it forward
            return new Packet(_flipped, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec");
        }
    }
}
