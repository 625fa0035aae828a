/*
 * Feeds workflow image packets to a 1920x1080 virtual camera. Init checks the packet's data type
 * string, records a mode in _dataTypes, stores the packet in PacketList and calls Ready; a packet
 * of any other type is released. Work then reads the last stored packet and dispatches on that
 * mode. Full-HD LordeTec images go straight to the camera, lists of LordeTec images are stacked
 * into one RGB24 frame, and the first bitmap of a list is scaled to full HD. Result returns a true
 * bool packet.
 */
using Core.Utils.ExtensionsMethods.LordeTec;
using Core.Utils.Types;
using Core.Utils.VirtualCameras;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.BaseOperators;

namespace WorkFlow.Operators.Views
{
    internal class VirtualCam : BaseOperator
    {

        private static readonly ILog log = LogManager.GetLogger(typeof(VirtualCam));


        /// <summary>
        /// Created once at 1920x1080 in the constructor; the frame sizes used by the Do methods
        /// match it.
        /// </summary>
        private VirtualCamera _cam;


        /// <summary>
        /// SINGLE_LORDETEC is never assigned in Init, so DoSingleLordeTec is reached only if
        /// _dataTypes is set elsewhere.
        /// </summary>
        private enum DATA_TYPES : int { BITMAP = 0, LordeTecFormat = 1, SINGLE_LORDETEC = 2, HD = 3 };

        /// <summary>
        /// Set by Init from the incoming packet type and read by Work to choose a Do method. It
        /// stays BITMAP (0) if Init never sets it.
        /// </summary>
        private DATA_TYPES _dataTypes;

        /// <summary>
        /// Used only by DoSingleLordeTec, which allocates it through CreateBuffer.
        /// </summary>
        private byte[] _buffer;
        private int _bytesPerPixel;
        private int _with;
        private int _height;

        public VirtualCam()
            : base()
        {

            if (log.IsDebugEnabled) log.Debug("Constructor");

            _cam = new VirtualCamera(VirtualCamera.VirtualCameraResolution.FORMAT_1920x1080);
         
           
        }

        public override void Init(IPacket p)
        {
            if (log.IsDebugEnabled) log.Debug("Init");

            // A null packet adds nothing to PacketList and does not call Ready.
            if (p == null) return;

            //--> LordeTec
            if (("LordeTec").Equals(p.DataType()))
            {
               
                // An image already at 1920x1080 is passed through unchanged. Any other size is
                // wrapped as a one-element list with index 0, so DoRgb24buffer can place it in the
                // frame.
                if((p.Data() as LordeTec).Width == 1920 && (p.Data() as LordeTec).Height == 1080)
                {
                    _dataTypes = DATA_TYPES.HD;
                    base.PacketList.Add(p);

                }
                else
                { 

                    _dataTypes = DATA_TYPES.LordeTecFormat;


                    List<Pair<int, LordeTec>> outList = new List<Pair<int, LordeTec>>();
                   
                    outList.Add(new Pair<int, LordeTec>(0, p.Data() as LordeTec));

                    base.PacketList.Add(new Packet(outList, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Pair<int, LordeTec>>"));

                }

                


                Ready();
            }
            //--<

            //--> List<Pair<int, LordeTec>>
            else if (("List<Pair<int, LordeTec>>").Equals(p.DataType()))
            {
                _dataTypes = DATA_TYPES.LordeTecFormat;
                base.PacketList.Add(p);
                Ready();

            }
            //--<

            //--> List<Pair<int,Bitmap>>
            else if (("List<Pair<int,Bitmap>>").Equals(p.DataType()))
            {
                _dataTypes = DATA_TYPES.BITMAP;
                base.PacketList.Add(p);
                Ready();

            }
            //--<
            else
            {
                // An unsupported type is released at once, and Ready is not called.
                p.Release();

            }
        }

        private void CreateBuffer()
        {
            _bytesPerPixel = 3;
            _with = 1920;
            _height = 1080;

            // 1920 * 1080 * 3 = 6,220,800 bytes, allocated anew on each call.
            _buffer = new byte[_with * _height * _bytesPerPixel];

        }

        public override void Work()
        {
            if (log.IsDebugEnabled) log.Debug("Work");

            // Flipo la imagen que me llega verticalmente.

            if (PacketList.Last().Data() is LordeTec) (PacketList.Last().Data() as LordeTec).EmguFlipVertical();

            // The flip above only acts on a bare LordeTec, which in Init is the HD case; images
            // wrapped in a list are sent unflipped.
            switch (_dataTypes)
            {
                case (DATA_TYPES.HD):
                    {

                        DoHD();
                        break;
                    }
                case (DATA_TYPES.BITMAP):
                    {
                       
                        DoBitmap();
                        break;
                    }
                case (DATA_TYPES.LordeTecFormat):
                    {
                        DoRgb24buffer();
                    }
                    break;
                case (DATA_TYPES.SINGLE_LORDETEC):
                    {
                        DoSingleLordeTec();
                        break;

                    }
            }

        }


        public void DoHD()
        {


            LordeTec image = PacketList.Last().Data() as LordeTec;

            _cam.Update(image.Data);

        }



        public void DoSingleLordeTec()
        {
            CreateBuffer();

            LordeTec image = PacketList.Last().Data() as LordeTec;

            int mInputStride = _bytesPerPixel * image.Width;
            int mOutputStride = _bytesPerPixel * _with;

            // Each input row is copied to the start of a 5760-byte output row, so the rest of the
            // row stays zero when the image is narrower than 1920.
            for (int y = 0; y != image.Height; y++)
            {
                System.Buffer.BlockCopy(image.Data, y * mInputStride, _buffer, y * mOutputStride, mInputStride);
            }
        }
        

        public void DoRgb24buffer()
        {

            if (log.IsDebugEnabled) log.Debug("DoRgb24buffer");

            List<Pair<int, LordeTec>> outList = PacketList.Last().Data() as List<Pair<int, LordeTec>>;

            if (outList == null) return;

            // One zero-filled RGB24 full-HD frame, so any area no image covers stays black.
            byte[] out1 = new byte[(1920 * 3) * 1080];

            int position;

            // Output row stride in bytes: 1920 pixels * 3.
            position = 5760;

            int cnt = 0;
            int nextOffset = 0;

            for (cnt = 0; cnt != outList.Count; cnt++)
            {
                LordeTec imageAux = outList[cnt].second;

                int width = imageAux.Width * 3;
                int height = imageAux.Height;

                int totalSize;

                totalSize = width * height;

                int offset;

                // Each image starts on the output row after the previous one; e.g. 640x480 takes
                // 480 rows of 5760 bytes = 2,764,800 bytes per image.
                offset = nextOffset;

                int dest_finish_offset;

                // End of this image's last row. For example, 640x480 at offset 0 ends at 479*5760
                // + 1920 = 2,761,040.
                dest_finish_offset = offset + (height - 1) * position + width;

                // Stops at the first image that would overrun the frame. With 640x480 images, the
                // third starts at 5,529,600 and would end at 8,290,640, so only two are drawn.
                if (out1.Length < dest_finish_offset) break;
                
                byte [] buffAux = imageAux.Data;
                for (int y = 0; y != imageAux.Height ; y++)
                {
                    // Input rows are read tightly packed at width bytes each, while output rows
                    // advance by the full 5760-byte stride, so each image sits at the left edge.
                    System.Buffer.BlockCopy(buffAux, y * width , out1, y * position + offset, width);
                }

                nextOffset = offset + height * position;

            }
            
            _cam.Update(out1);
        }


        public void DoBitmap()
        {
            if (log.IsDebugEnabled) log.Debug("DoBitmap");

            List<Pair<int, Bitmap>> outList = PacketList.Last().Data() as List<Pair<int, Bitmap>>;

            if (outList != null)
            {
                    // Only the first list entry is used, so the list needs at least one element.
                    // It is scaled to 1920x1080 and disposed right after Update returns.
                    Bitmap bp = new Bitmap((Image) outList[0].second, 1920, 1080);

                    _cam.Update(bp);

                    bp.Dispose();
               
            }
        }




        public override IPacket Result()
        {
            if (log.IsDebugEnabled) log.Debug("Result");

            // Returns true whether or not a frame was sent.
            return new Packet(true, Packet.DISPOSE_TYPE.DISPOSABLE, "bool");

        }

    }
}
