/*
 * Turns a "SerializebleImageArray" packet into a list of bitmaps. Init stores the frame set, keeps
 * the packet and marks the step ready, and releases any other packet. Work decodes each image with
 * one shared decoder and keeps the ones that decode. Result wraps the bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Interfaces;
using Core.Utils.Types;
using WorkFlow.DataStructures;
using System.Drawing;
using Core.Utils.JPEG;

namespace WorkFlow.Operators.Converters
{
    /// <summary>
    /// Decodes every image of a frame set into a bitmap, dropping those that fail to decode.
    /// </summary>
    public class SerializebleImageArray2BitmapArray : BaseOperator
    {
        /// <summary>
        /// A single decoder instance serves every image and every run.
        /// </summary>
        JPEG _jpegDecoder = new JPEG(); 
        
        private SerializebleImageArray _si;
        private List<Bitmap> _list;
        public override void Init(IPacket p)
        {
            
            if ("SerializebleImageArray".Equals(p.DataType()))
            {
                _si = p.Data() as SerializebleImageArray;
                // If the data is not a SerializebleImageArray, the cast gives null; the packet is
                // released and the step is not made ready.
                if (_si == null)
                {
                    p.Release();
                    return;
                }
                PacketList.Add(p);
                Ready();
            }
            else
            {
                p.Release();
            }
        }
        public override void Work()
        {
            _list = new List<Bitmap>();
            
            foreach (SerializebleImage si in _si.images)
            {
                // Decoding runs one image at a time on the calling thread, so the bitmaps keep the
                // input order, with failed images left out.
                Bitmap b = _jpegDecoder.DecoderGetBitmap(si.imageData, false, 1, true, true);
                if (b != null)
                {
                    _list.Add(b);
                }
            }
        }

        public override IPacket Result()
        {
            // An empty result gives no packet at all rather than an empty list.
            return _list.Count() != 0 ? new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Bitmap>") : null; ;
           
        }
    }
}
