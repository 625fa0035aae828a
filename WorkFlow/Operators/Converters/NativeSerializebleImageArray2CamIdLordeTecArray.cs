/*
 * Decodes a frame of per-camera JPEG images in parallel on the thread pool, one image per camera,
 * and returns them as camera-id/image pairs. Init keeps the image array from the incoming pair
 * packet and signals Ready. Work counts the images not typed "Null image", queues one Decode for
 * each, and blocks until the last Decode pulses; Result then hands out the collected list. Each
 * camera keeps one output image in _dict that is refilled in place on every frame, so a later
 * frame overwrites the images held by earlier results.
 */
using System;
using System.Collections.Generic;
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
using System.Threading;
using Emgu.Util.TypeEnum;
using OpenTK;
using Core.Utils.WICJpegDecoder;

namespace WorkFlow.Operators.Converters
{
    public class NativeSerializebleImageArray2CamIdLordeTecArray : BaseOperator
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(NativeSerializebleImageArray2CamIdLordeTecArray));

        private SerializebleImageArray _si;
        private List<Pair<int, LordeTec>> _list;

        JPGDecoder[] _decoder;

        private Dictionary<int, LordeTec> _dict = new Dictionary<int,LordeTec>();

        /// <summary>
        /// Number of queued decodes not yet finished: Work raises it before anything is queued, and
        /// each Decode lowers it under _threadLock.
        /// </summary>
        private int _count = 0;
        private object _threadLock = new object();

        public override void Init(IPacket p)
        {
            // The decoders are created once, on the first packet, and are then kept.
            if (_decoder == null)
            {
                _decoder = new JPGDecoder[10];
                for(int i = 0; i != 10; ++i) {
                    _decoder[i] = new JPGDecoder();
                }
            }
            if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                _si = (p.Data() as Pair<int, SerializebleImageArray>).second;
                if (log.IsDebugEnabled && _si != null)
                {
                    log.DebugFormat("received {0} cams images", _si.images.Length);
                }
                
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

        private void Decode(Object obj)
        {
            SerializebleImage si = obj as SerializebleImage;
            if (log.IsDebugEnabled)
            {
                log.DebugFormat("-- Decode {0}", si.cam);
            }
            // The camera id indexes the ten decoders, so an id outside 0..9 throws here.
            _decoder[si.cam].Decode(si.imageData);
            Pair<int, LordeTec> pair = new Pair<int,LordeTec>();
            pair.first = si.cam;
            pair.second = new LordeTec();
            LordeTec himg;
            lock (_dict)
            {
                if (!_dict.TryGetValue(si.cam, out himg))
                {
                    himg = new LordeTec();
                    _dict[si.cam] = himg;
                }
            }
            _decoder[si.cam].FillLordeTec(himg);

            // The pair is added and the count lowered under the same lock, so the list is complete
            // by the time the count reaches zero.
            lock (_threadLock)
            {
                _list.Add(new Pair<int, LordeTec>(si.cam, himg));
                _count--;
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("-- Count {0}", _count);
                }
                if (_count == 0)
                {
                    Monitor.Pulse(_threadLock);
                }
            }
        }

        public override void Work()
        {
            _list = new List<Pair<int, LordeTec>>();

            // Images typed "Null image" are neither counted nor decoded and get no entry in the
            // result; for example, four images with one such entry give a count of 3 and three
            // pairs.
            foreach (SerializebleImage si in _si.images)
            {
                if (si.type != "Null image")
                {
                    _count++;
                }
            }
            // Every Decode is queued while this lock is held, so each Decode blocks at its final
            // lock until Work's Monitor.Wait releases it. Without this, a fast last decode could
            // pulse before Work was waiting, and Work would never wake.
            lock (_threadLock)
            {
                if (log.IsDebugEnabled)
                {
                    log.DebugFormat("INIT Count {0}", _count);
                }
                foreach (SerializebleImage si in _si.images)
                {
                    if (si.type != "Null image")
                    {
                        
                        ThreadPool.QueueUserWorkItem(Decode, si);
                    }
                }
                if (_count > 0)
                {
                    Monitor.Wait(_threadLock);
                }
            }

        }


        public override IPacket Result()
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("Stop Decode");
            }
            // A null entry makes Result throw instead of emitting the list.
            foreach (Pair<int, LordeTec> pair in _list)
            {
                if (pair == null)
                {
                    if (log.IsWarnEnabled)
                    {
                        log.Warn("Null images escaped!");
                    }
                    throw new Exception("Null images escaped!");
                }
            }
            return new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Pair<int, LordeTec>>");
            
        }
    }
}
