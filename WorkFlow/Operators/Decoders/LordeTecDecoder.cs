/*
 * Converts a queued camera batch or Ladybug capture into a list of camera-id and LordeTec pairs.
 * Init keeps either an image array or a Ladybug image, queues the packet and signals Ready, and
 * releases any other packet. Work first applies any pending compression change and reset. It then
 * wraps raw-video streams in the listed pixel formats directly, sends other streams to the FFMpeg
 * decoder and other entries to the JPEG decoder, converts any Ladybug image, and drops null
 * results. Result clears both inputs and hands the list on, while storage play-mode events set the
 * compression flag that the next Work applies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WorkFlow.DataStructures;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Interfaces;
using Packet = WorkFlow.DataStructures.Packet;
using PixelFormat = Core.Utils.Types.PixelFormat;
using ObneNex.Interfaces;
using Core.Utils.Decoding.Decoders;
using Core.Utils.Types;




namespace WorkFlow.Operators.Decoders
{
	/// <summary>
	/// Turns a camera image batch or a Ladybug capture into a list of (camera id, LordeTec)
	/// pairs. Entries that fail to decode are removed.
	/// </summary>
	class LordeTecDecoder : BaseOperator, IStorageClientOperator, IOperatorModifiable, IAmResettable
	{
        /// <summary>
        /// Both decoder dictionaries are keyed by camera id and are replaced whenever Create runs,
        /// which happens at construction and on a pending reset.
        /// </summary>
        Core.Utils.Decoding.Decoders.SynchronizedBufferedBitmapJPGDecoderDict<int> _decodeJPG;
        Core.Utils.Decoding.Decoders.SynchronizedBufferedFFMpegDecoderDict<int> _decodeFFMpeg;

		/// <summary>
		/// _img and _si hold the input for the next Work call; Init sets one of them and Result
		/// clears both.
		/// </summary>
		Core.Utils.Types.SerializableLadybugImage _img;
		Core.Convertors.LadybugConvertor.LadybugConverter _converter;
		Core.Utils.Types.SerializebleImageArray _si;
		Core.Storage.IStorageClient _storageClient;
		/// <summary>
		/// Work builds a new list on each call, so the packet returned by Result keeps its own
		/// list.
		/// </summary>
		private List<Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>> _list;

		private enum COMPRESS { TRUE, FALSE };

        /// <summary>
        /// Once a Live play mode is seen this becomes true, and PlayModeChanged then ignores every
        /// later mode, so compression stays off.
        /// </summary>
        private bool LIVE_MODE = false;
        /// <summary>
        /// STATE_CHANGED and RESET are only set by the event handler and the reset call, and are
        /// consumed at the start of Work, so their effect falls between batches.
        /// </summary>
        private bool STATE_CHANGED = false;

        private COMPRESS _compress = COMPRESS.FALSE;
        private bool RESET = false;

		public LordeTecDecoder(WorkFlow.Interfaces.IWorkflowServiceProvider serviceProvider)
		{
			_converter = new Core.Convertors.LadybugConvertor.LadybugConverter(false, serviceProvider.GetService<ILadybugContextProvider>(), serviceProvider.GetService<IGraphicsContextProvider>());
            // Create must run here, because Work and Info use both decoder dictionaries without
            // null checks.
            Create();
            _converter.GraphicsContextProvider = serviceProvider.GetService<IGraphicsContextProvider>();
		}

        ~LordeTecDecoder()
        {
            if (_decodeFFMpeg != null)
                _decodeFFMpeg.Dispose();
        }

        public override void Init(IPacket p)
		{
			// The data type string picks the branch, and a packet whose payload is null is
			// released without being queued or signalling Ready.
			if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
			{
                _si = (p.Data() as Core.Utils.Types.Pair<int, Core.Utils.Types.SerializebleImageArray>).second;

                if (null == _si)
                {
                    p.Release();
                    return;
                }
                    
				PacketList.Add(p);
				Ready();
			}
            else if ("SerializebleLadyBugImage".Equals(p.DataType()))
            {
                _img = p.Data() as Core.Utils.Types.SerializableLadybugImage;

                if (null == _img)
                {
                    p.Release();
                    return;
                }

                PacketList.Add(p);
                Ready();
            }
			else
				p.Release();
		}

		public override void Work()
		{
            // The compression mode reaches the Ladybug converter only here; the JPEG path instead
            // reads _compress on each Prepare call.
            if (STATE_CHANGED)
            {
                _converter.SetCompressionMode(_compress == COMPRESS.TRUE);
                STATE_CHANGED = false;
            }
            // A reset disposes both decoder dictionaries and creates fresh ones for later Work
            // calls.
            if (RESET)
            {
                _decodeJPG.Dispose();
                _decodeFFMpeg.Dispose();
                Create();
                RESET = false;
            }

			_list = new List<Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>>();
			if (null != _si)
			{
                // Only stream entries are taken here; null entries fail the type test and are
                // skipped.
                var sis = from ENTRY in _si.images where ENTRY is Core.Utils.Types.SerializebleStream select ENTRY as Core.Utils.Types.SerializebleStream;

                if (sis.Count() > 0)
                {
                    var ffsis = new List<Core.Utils.Types.SerializebleStream>();
                    foreach (var esi in sis)
                    {
                        // Raw video in one of the seven listed formats is wrapped without
                        // decoding, for example BGR24 at width 640 gives stride 1920 and one byte
                        // per channel.
                        if (esi.codec.codecID == CodecID.RAWVIDEO)
                        {
                            if (esi.codec.pixelFormat == PixelFormat.PIX_FMT_BGR24 ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_BGRA ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_RGB24 ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_RGBA ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_HORUSDEPTH ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_GRAY16BE ||
                                esi.codec.pixelFormat == PixelFormat.PIX_FMT_GRAY16LE
                               )
                            {
                                var h = new Core.Utils.Types.LordeTec();
                                h.Data = esi.imageData;
                                h.Width = esi.codec.width;
                                h.Height = esi.codec.height;
                                switch (esi.codec.pixelFormat)
                                {
                                    case PixelFormat.PIX_FMT_BGR24:
                                        h.Format = Core.Utils.Types.LordeTecFormat.Bgr;
                                        h.Stride = h.Width * 3;
                                        // The pixels are carried in the Data array taken from the
                                        // stream, so no pointer is set.
                                        h.DataPtr = IntPtr.Zero;
                                        h.BytesPerChannel = 1;
                                        break;
                                    case PixelFormat.PIX_FMT_BGRA:
                                        h.Format = Core.Utils.Types.LordeTecFormat.Bgra;
                                        h.Stride = h.Width * 4;
                                        h.DataPtr = IntPtr.Zero;
                                        h.BytesPerChannel = 1;
                                        break;
                                    case PixelFormat.PIX_FMT_RGB24:
                                        h.Format = Core.Utils.Types.LordeTecFormat.Rgb;
                                        h.Stride = h.Width * 3;
                                        h.DataPtr = IntPtr.Zero;
                                        h.BytesPerChannel = 1;
                                        break;
                                    // The 16-bit and depth formats are tagged Gray with
                                    // BytesPerChannel 2. Consumers must read the channel width to
                                    // get 2 bytes per pixel.
                                    case PixelFormat.PIX_FMT_GRAY16BE:
                                    case PixelFormat.PIX_FMT_GRAY16LE:
                                    case PixelFormat.PIX_FMT_HORUSDEPTH:
                                        h.Format = Core.Utils.Types.LordeTecFormat.Gray;
                                        h.Stride = h.Width * 2;
                                        h.DataPtr = IntPtr.Zero;
                                        h.BytesPerChannel = 2;
                                        break;
                                    // Only RGBA reaches this branch, since every other accepted
                                    // format has its own case.
                                    default:
                                        h.Format = Core.Utils.Types.LordeTecFormat.Rgba;
                                        h.Stride = h.Width * 4;
                                        h.DataPtr = IntPtr.Zero;
                                        h.BytesPerChannel = 1;
                                        break;
                                }
                                _list.Add(new Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>(esi.cam, h));
                                // continue keeps a wrapped stream out of the FFMpeg list.
                                continue;
                            }
                        }
                        // Compressed codecs and raw video in other pixel formats go to FFMpeg.
                        ffsis.Add(esi);
                    }
                    // InitFFMpegDecoder resets the dictionary before preparing, and Decode runs
                    // even when no stream needed it.
                    InitFFMpegDecoder(ffsis);
                    _decodeFFMpeg.Decode();
                    foreach (var dec in _decodeFFMpeg.Result())
                        _list.Add(new Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>(dec.SerializebleImage().cam, dec.LordeTec()));
                }


                // Non-null entries that are not streams go to the JPEG path; NMEA entries pass
                // this filter but ValidJPEGImage drops them.
                var all = from ENTRY in _si.images where ((ENTRY != null) && !(ENTRY is Core.Utils.Types.SerializebleStream)) select ENTRY;

                if (all.Count() > 0)
                {

                    InitJPGDecoder(all);
                    _decodeJPG.Decode();
                    foreach (var dec in _decodeJPG.Result())
                        _list.Add(new Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>(dec.SerializebleImage().cam, dec.LordeTec()));
                }
			}

			if (null != _img)
			{
				// Ladybug images get ids 1 to n in converter order through ++i, so three converted
				// images become ids 1, 2 and 3.
				List<Core.Utils.Types.LordeTec> tmp = _converter.ConvertToLordeTecs(_img);
				var i = 0;
				foreach (var ts in tmp)
					_list.Add(new Core.Utils.Types.Pair<int, Core.Utils.Types.LordeTec>(++i, ts));

			}
            // Decoders may give null LordeTec values; these are counted, logged and removed so
            // consumers only see usable images.
            var broken = _list.Where(IMG => IMG.second == null).ToList();
            if (broken.Count != 0) { 
                Console.WriteLine("Broken images found {0}/{1}", _list.Count(), broken.Count()); 
                _list.RemoveAll(x=>broken.Contains(x));
            }
		}

		public override IPacket Result()
		{
			// Clearing both inputs means a Work call without a new Init yields an empty list.
			_img = null;
			_si = null;
			return new Packet(_list, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Pair<int, LordeTec>>");
		}

		public void Set<T>(T obj)
		{
			// The test compares typeof(T) exactly, so only a call made with IStorageClient as the
			// type argument is accepted; each such call subscribes to PlayModeEvent again.
			if (typeof(T) == typeof(Core.Storage.IStorageClient))
			{
				_storageClient = (Core.Storage.IStorageClient)(object)obj;
				_storageClient.PlayModeEvent += new Core.Storage.HandlePlayModeEvent(PlayModeChanged);
			}
		}

        public void PlayModeChanged(Core.Utils.Types.PlayMode mode)
        {
            if (!LIVE_MODE)
            {
                switch (mode)
                {
                    case Core.Utils.Types.PlayMode.Live:
                        this._compress = COMPRESS.FALSE;
                        LIVE_MODE = true;
                        this.STATE_CHANGED = true;
                        break;
                    case Core.Utils.Types.PlayMode.Forward:
                    case Core.Utils.Types.PlayMode.Reverse:
                    case Core.Utils.Types.PlayMode.Stop:
                    case Core.Utils.Types.PlayMode.Pause:
                        // Any playback or paused mode turns compression on, while Live turns it
                        // off and latches.
                        this._compress = COMPRESS.TRUE;
                        this.STATE_CHANGED = true;
                        break;
                    default:
                        this._compress = COMPRESS.FALSE;
                        this.STATE_CHANGED = true;
                        break;
                }
            }

        }

        /// <summary>
        /// Rejects NMEA and stream entries; every other image is treated as JPEG input.
        /// </summary>
        bool ValidJPEGImage(Core.Utils.Types.SerializebleImage input)
        {
           
            if (input is Core.Utils.Types.SerializebleNMEA)
                return false;

            if (input is Core.Utils.Types.SerializebleStream)
                return false;

            return true;
        }

        
        /// <summary>
        /// The non-generic enumeration casts each element to SerializebleImage, and the current
        /// compression flag is passed with every image.
        /// </summary>
        public void InitJPGDecoder(System.Collections.IEnumerable images)
        {
            _decodeJPG.Reset();
           
            foreach (Core.Utils.Types.SerializebleImage img in images)
            {
                if (ValidJPEGImage(img))
                    _decodeJPG.Prepare(img.cam, img, this._compress == COMPRESS.TRUE);
            }
        }
        public void InitFFMpegDecoder(System.Collections.IEnumerable images)
        {
            _decodeFFMpeg.Reset();

            foreach (Core.Utils.Types.SerializebleImage img in images)
            {
                // Streams are always prepared with the compression argument false, whatever the
                // play mode.
                if (img is Core.Utils.Types.SerializebleStream)
                    _decodeFFMpeg.Prepare(img.cam, img, false);
            }
        }


        public void Create()
        {
            _decodeJPG = new SynchronizedBufferedBitmapJPGDecoderDict<int>();
            _decodeJPG.MinimumSize = new Size(800, 600);

            _decodeFFMpeg = new SynchronizedBufferedFFMpegDecoderDict<int>();
        }


        public void Info()
        {
            _decodeJPG.Info();
        }

        void IAmResettable.Reset()
        {
            // Only the flag is set here; the decoders are disposed and recreated at the next Work
            // call.
            RESET = true;
        }
	}
}
