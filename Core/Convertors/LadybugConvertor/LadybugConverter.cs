using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Xml.Serialization;
using Core.Storage;
using Core.Utils.LadyBug;
using Core.Utils.Types;
using ObneNex.Interfaces;
using LadybugDataFormat = Core.Utils.LadyBug.LadybugDataFormat;

namespace Core.Convertors.LadybugConvertor
{
	/*
	 * LadybugConverter takes images taken by the Ladybug camera and converts/stitches them
	 * into six seperate images, including performing gamma adjustment and smear correction. 
	 */
	public partial class LadybugConverter
	{
		/// <summary>
		/// The name of a file containing "full" Ladybug adjustment parameters.
		/// </summary>
		private readonly string _telvirenLadybugFullAdjustmentParameterFilename = "TelvirenLadybugFullAdjustmentParameters.xml";
		
		/// <summary>
		/// The full path to the directory containing the writable application data for the current user.
		/// </summary>
		private readonly string _applicationDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Telviren View and Explore");
		
		/// <summary>
		/// JPG Encoder and encoder settings used to write the images to file.
		/// </summary>
		private ImageCodecInfo _jpgEncoder;
		private EncoderParameters _encoderParameters;
		/// <summary>
		/// The storage client to communicate with the Telviren Storage Server.
		/// </summary>
		private StorageServerClient storageClient;
		private bool _compress = true;
		/// <summary>
		/// IP address of the Telviren Storage Server.
		/// </summary>
		public string StorageAddress { get; set; }
		public IGraphicsContextProvider GraphicsContextProvider { get; set; }

		/// <summary>
		/// Binary formatter object used for serialising the ladybug images.
		/// </summary>
		private BinaryFormatter formatter = new BinaryFormatter();
		/// <summary>
		/// Output images from the Ladybug Library.
		///
		/// These are always the full six 2048x2048 images from the ladybug library. Only certain resolutions are sent to the client.
		/// </summary>
		byte[][] imageArrayData = new byte[6][];
		/// <summary>
		/// Texture buffer
		/// The ladybug camera takes full resolution (2048x2048) images. Libladybug has this buffer pre-allocated, so we can copy/use this buffer directly.
		/// </summary>
		private byte[] textureBuffer;
		private byte[] emptyTextureBuffer;
		private byte[] imageData;
		private BinaryFormatter _formatter;
		private readonly Dictionary<string, byte[]> _resourceImages = new Dictionary<string, byte[]>();
		private int threads = 0;
		private bool _patchImageTooSmall;
		private bool _ignoreLadybug5JpegDecodeError;
		private bool _enableTelvirenLadybugFullAdjustmentParameters;
		private readonly ILadybugContextProvider _contextProvider;
		private LadybugColorProcessingMethod _colorProc;
		/// <summary>
		/// Default constructor for LadybugConverter
		/// 
		/// Sets up context and connects to the local storage instance.
		/// </summary>
		public LadybugConverter(ILadybugContextProvider contextProvider, IGraphicsContextProvider graphicsContextProvider)
		{
			GraphicsContextProvider = graphicsContextProvider;
			_contextProvider = contextProvider;
			init(Core.Storage.Properties.Settings.Default.StorageServerAddress, contextProvider);
		}

		public LadybugConverter(bool connectToStorage, ILadybugContextProvider contextProvider, IGraphicsContextProvider graphicsContextProvider)
		{
			GraphicsContextProvider = graphicsContextProvider;
			_contextProvider = contextProvider;
			if (connectToStorage)
			{
				init(Core.Storage.Properties.Settings.Default.StorageServerAddress, contextProvider);
			}
			else
			{
				Setup();
			}
		}

		public LadybugConverter(string storageAddress, ILadybugContextProvider contextProvider, IGraphicsContextProvider graphicsContextProvider)
		{
			GraphicsContextProvider = graphicsContextProvider;
			_contextProvider = contextProvider;
			init(storageAddress, contextProvider);
		}

		public void Stop()
		{
			if (storageClient != null)
				storageClient.Close();
		}

		private void init(string address, ILadybugContextProvider contextProvider)
		{
			this.StorageAddress = address;
			// The storage client is created before registration because the message and handler
			// below both go through it.
			storageClient = new StorageServerClient(StorageAddress.ToString());
			_formatter = new BinaryFormatter();
			//Register type to receive from server
			RegisterConvertor registration = new RegisterConvertor { type = typeof(SerializableLadybugImage) };
			// Registration is sent before the handler is attached, so a frame arriving in between
			// has no handler yet.
			storageClient.SendMessage(registration);
			// Every SerializableLadybugImage from the server is routed to ConvertToImages(object)
			// from here on.
			storageClient.AddMessageHandler(typeof(SerializableLadybugImage), ConvertToImages);

			//Setup converter
			Setup();
		}
		
		public void SetCompressionMode(bool compress)
		{

			// Compression picks DownSample4, which halves both dimensions, matching the halved
			// width and height used when wrapping textures.
			if (compress)
			{
				_colorProc = LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4;
			}
			else
			{
				_colorProc = LadybugColorProcessingMethod.LADYBUG_HQLINEAR;
			}

			// The context is locked so the processing method is not changed while another user
			// holds it.
			using (ILadybugContextHandle contextHandle = _contextProvider.LockContext())
			{

				LadybugError error = Ladybug.SetColorProcessingMethod(contextHandle.Context, _colorProc);
				LadyBugUtils.handleError(error);
				// _compress is updated only after the SDK call, and handleError comes first, so if
				// it throws the flag keeps its old value.
				_compress = compress;
			}
		}

		/// <summary>
		/// Setup
		/// Initialises encoders, ladybug context and adjustment parameters.
		/// </summary>
		private void Setup()
		{
			var config = ConfigurationManager.AppSettings;
			var adjustString = config["LadybugPatchImageTooSmall"];
			// A missing or unparsable setting leaves the flag false, because TryParse writes false
			// on failure.
			if (adjustString != null)
				bool.TryParse(adjustString, out _patchImageTooSmall);

			adjustString = config["Ladybug5IgnoreJpegError"];
			if (adjustString != null)
				bool.TryParse(adjustString, out _ignoreLadybug5JpegDecodeError);

			adjustString = config["EnableTelvirenLadybugFullAdjustmentParameters"];
			if (adjustString != null)
				bool.TryParse(adjustString, out _enableTelvirenLadybugFullAdjustmentParameters);
			
			using (ILadybugContextHandle contextHandle = _contextProvider.LockContext())
			{
				// Setup always starts in DownSample4 mode, consistent with _compress starting as
				// true.
				LadybugColorProcessingMethod colorProc = LadybugColorProcessingMethod.LADYBUG_DOWNSAMPLE4;
				LadybugError error = Ladybug.SetColorProcessingMethod(contextHandle.Context, colorProc);
				LadyBugUtils.handleError(error);

				//Use highest quality falloff correction
				error = Ladybug.SetFalloffCorrectionFlag(contextHandle.Context, true);
				LadyBugUtils.handleError(error);

				// Set some sane defaults for postprocessing parameters.
				SetAdjustmentParameters(contextHandle.Context);

				//Get setup for encoding
				_jpgEncoder = GetEncoder(ImageFormat.Jpeg);
				System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
				_encoderParameters = new EncoderParameters(1);

				// Quality 95 on the 0-100 scale is the only encoder parameter, so Param has
				// exactly one slot.
				EncoderParameter encoderParameter = new EncoderParameter(encoder, 95L);
				_encoderParameters.Param[0] = encoderParameter;
			}
		}


		/// <summary>
		/// The index into this array is the camera number 0-5, used by CreateLordeTecs to
		/// fetch each texture.
		/// </summary>
		readonly static LadybugOutputImage[] OutputImages = { LadybugOutputImage.LadybugOutputImageRaw0, LadybugOutputImage.LadybugOutputImageRaw1,LadybugOutputImage.LadybugOutputImageRaw2, LadybugOutputImage.LadybugOutputImageRaw3,LadybugOutputImage.LadybugOutputImageRaw4, LadybugOutputImage.LadybugOutputImageRaw5 };

		/// <summary>
		/// Reads the current SDK parameters, overrides gamma, white balance and smear, and
		/// optionally replaces all of them with the per-user XML file. If any read fails, nothing
		/// is set at all.
		/// </summary>
		private void SetAdjustmentParameters(IntPtr context)
		{
			LadybugAdjustmentParameters LADP = new LadybugAdjustmentParameters();
			LadybugToneMappingParams toneMappingParams = new LadybugToneMappingParams();

			bool sharpening = false;
			bool falseColorRemoval = false;

			if (Ladybug.GetAdjustmentParameters(context, ref LADP) == LadybugError.LADYBUG_OK &&
				Ladybug.GetToneMappingParams(context, ref toneMappingParams) == LadybugError.LADYBUG_OK &&
				Ladybug.GetSharpening(context, ref sharpening) == LadybugError.LADYBUG_OK &&
				Ladybug.GetFalseColorRemoval(context, ref falseColorRemoval) == LadybugError.LADYBUG_OK)
			{
				// Enable gamma adjustment
				LADP.gammaAdjustmentType = true;
				// A manual gamma of 1.8 applies because gammaAdjustmentType is set to true just
				// above.
				LADP.gammaManualValue = 1.8f;

				//Enable white balance adjustment
				LADP.whiteBalanceAdjustmentType = LadybugAdjustmentType.AUTOMATIC;

				//Enable smear correction
				LADP.smearAlgo = LadybugSmearCorrectionType.LadybugSmearCorrectionType_DynamicConstantTransform;

				// Use Telviren specific "full" adjustment parameters instead of Ladybug default ones.
				if (_enableTelvirenLadybugFullAdjustmentParameters)
				{
					string fullAdjusmentParametersPath = Path.Combine(_applicationDataDir, _telvirenLadybugFullAdjustmentParameterFilename);
					TelvirenLadybugFullAdjustmentParameters fullAdjusmentParameters = new TelvirenLadybugFullAdjustmentParameters();

					// The directory is created first because WriteToFile below only creates the
					// file, not its folder.
					if (!Directory.Exists(_applicationDataDir))
					{
						Directory.CreateDirectory(_applicationDataDir);
					}
					
					// On first run the file is seeded with the values built above, including the
					// gamma, white balance and smear overrides. Later runs load it, so edits to
					// the file take effect over these defaults.
					if (!File.Exists(fullAdjusmentParametersPath))
					{
						// Use the current Ladybug default adjustment parameters to generate the initial
						// set of "full" Telviren ladybug adjustment parameters 
						fullAdjusmentParameters.setPostProcessingParams(LADP);
						fullAdjusmentParameters.setToneMappingParams(toneMappingParams);
						fullAdjusmentParameters.isSharpeningEnabled = sharpening;
						fullAdjusmentParameters.isFalseColorRemovalEnabled = falseColorRemoval;
						fullAdjusmentParameters.WriteToFile(fullAdjusmentParametersPath);
					}
					else
					{
						// Load the existing "full" Telviren ladybug adjustment parameters
						fullAdjusmentParameters.ReadFromFile(fullAdjusmentParametersPath);
						// If the file could not be read, ReadFromFile leaves default values here,
						// and those defaults replace the SDK values.
						LADP = fullAdjusmentParameters.getPostProcessingParams();
						toneMappingParams = fullAdjusmentParameters.getToneMappingParams();
						sharpening = fullAdjusmentParameters.isSharpeningEnabled;
						falseColorRemoval = fullAdjusmentParameters.isFalseColorRemovalEnabled;
					}
				}

				// Set the new Ladybub adjustment parameters in the Ladybug context
				if (Ladybug.SetAdjustmentParameters(context, ref LADP) == LadybugError.LADYBUG_OK &&
					Ladybug.SetToneMappingParams(context, ref toneMappingParams) == LadybugError.LADYBUG_OK &&
					Ladybug.SetSharpening(context, sharpening) == LadybugError.LADYBUG_OK)
				{
					// The setters are chained, so a failure stops the later ones and false colour
					// removal is set only if all three earlier setters succeed.
					Ladybug.SetFalseColorRemoval(context, falseColorRemoval);
				}
			}
		}

		/// <summary>
		/// Callback for SerializableLadybugImages from the Storage Client.
		/// </summary>
		/// <param name="o"></param>
		public void ConvertToImages(object o)
		{
			// When o is not a SerializableLadybugImage it becomes null and is passed on as null.
			ConvertToImages(o as SerializableLadybugImage, true);

			System.Threading.Thread.Sleep(1000);
			// The acknowledgement is sent after conversion and the one-second pause, so the server
			// is told only once this frame is handled.
			storageClient.AcknowledgeCameraImage(-9999);
		}

		/// <summary>
		/// UnserializeImage
		/// 
		/// Other objects within the ladybug library are accessed through unmanaged pointers, and thus we have to marshal 
		///   them to be serialized. Then on the client side (this) we have to umarshal to get a LadybugImage obj.
		/// </summary>
		/// <param name="serializedImage"></param>
		private static LadybugImage UnserializeImage(SerializableLadybugImage serializedImage)
		{
			LadybugImage convertedImage = new LadybugImage();

			convertedImage.bStippled = serializedImage.bStippled;
			// A negative stippledFormat is treated as unset and falls back to RRGGBB.
			convertedImage.stippledFormat = (LadybugStippledFormat)(serializedImage.stippledFormat > -1 ? serializedImage.stippledFormat : (int)LadybugStippledFormat.LadybugStippledFormatRRGGBB);
			convertedImage.dataFormat = (LadybugDataFormat)serializedImage.dataFormat;

			if(serializedImage.ImageBorder != null)
			{
				convertedImage.imageBorder = new LadybugImageBorder();
				convertedImage.imageBorder.uiBottomRows = serializedImage.ImageBorder.uiBottomRows;
				convertedImage.imageBorder.uiLeftCols = serializedImage.ImageBorder.uiLeftCols;
				convertedImage.imageBorder.uiRightCols = serializedImage.ImageBorder.uiRightCols;
				convertedImage.imageBorder.uiTopRows = serializedImage.ImageBorder.uiTopRows;
			}

			if(serializedImage.ImageHeader != null)
			{
				convertedImage.imageHeader = new LadybugImageHeader();

				//Transform triplet info
				convertedImage.imageHeader.accelerometer = TransformTriplet(serializedImage.ImageHeader.accelerometer);
				convertedImage.imageHeader.compass = TransformTriplet(serializedImage.ImageHeader.compass);
				convertedImage.imageHeader.gyroscope = TransformTriplet(serializedImage.ImageHeader.gyroscope);

				convertedImage.imageHeader.needSoftwareAdjustment = serializedImage.ImageHeader.needSoftwareAdjustment;
				convertedImage.imageHeader.uiAirPressure = serializedImage.ImageHeader.uiAirPressure;
				convertedImage.imageHeader.uiHumidity = serializedImage.ImageHeader.uiHumidity;
				convertedImage.imageHeader.uiTemperature = serializedImage.ImageHeader.uiTemperature;
			}

			// These formats force software adjustment. The header is a struct field, so this holds
			// even when the serialized header was null.
			if(convertedImage.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_RAW16 ||
					convertedImage.dataFormat == LadybugDataFormat.LADYBUG_DATAFORMAT_HALF_HEIGHT_RAW16)
			{
				convertedImage.imageHeader.needSoftwareAdjustment = true;
			}

			//Transform ImageInfo

			if (serializedImage.imageInfo != null)
			{
				if(serializedImage.imageInfo.arulGainAdjust != null)
				{
					// The copy always takes exactly 6 entries, so the source array must hold at
					// least 6 values.
					convertedImage.imageInfo.arulGainAdjust = new uint[6];
					unsafe
					{
						fixed (uint* gainAdjust = convertedImage.imageInfo.arulGainAdjust)
						{
							Marshal.Copy(serializedImage.imageInfo.arulGainAdjust, 0, (IntPtr)gainAdjust, 6);
						}
					}
				}
				convertedImage.imageInfo.dGPSAltitude = serializedImage.imageInfo.dGPSAltitude;
				convertedImage.imageInfo.dGPSLatitude = serializedImage.imageInfo.dGPSLatitude;
				convertedImage.imageInfo.dGPSLongitude = serializedImage.imageInfo.dGPSLongitude;
				convertedImage.imageInfo.ulBayerGain = serializedImage.imageInfo.ulBayerGain;
				convertedImage.imageInfo.ulBayerMap = serializedImage.imageInfo.ulBayerMap;
				convertedImage.imageInfo.ulBrightness = serializedImage.imageInfo.ulBrightness;
				convertedImage.imageInfo.ulFingerprint = serializedImage.imageInfo.ulFingerprint;
				convertedImage.imageInfo.ulGamma = serializedImage.imageInfo.ulGamma;
				convertedImage.imageInfo.ulHRate = serializedImage.imageInfo.ulHRate;
				convertedImage.imageInfo.ulSequenceId = serializedImage.imageInfo.ulSequenceId;
				convertedImage.imageInfo.ulSerialNum = serializedImage.imageInfo.ulSerialNum;
				if(serializedImage.imageInfo.ulShutter != null)
				{
					convertedImage.imageInfo.ulShutter = new uint[6];
					unsafe
					{
						fixed (uint* shutter = convertedImage.imageInfo.ulShutter)
						{
							Marshal.Copy(serializedImage.imageInfo.ulShutter, 0, (IntPtr)shutter, 6);
						}
					}
				}
				convertedImage.imageInfo.ulTimeMicroSeconds = serializedImage.imageInfo.ulTimeMicroSeconds;
				convertedImage.imageInfo.ulTimeSeconds = serializedImage.imageInfo.ulTimeSeconds;
				convertedImage.imageInfo.ulVersion = serializedImage.imageInfo.ulVersion;
				convertedImage.imageInfo.ulWhiteBalance = serializedImage.imageInfo.ulWhiteBalance;
			}

			convertedImage.resolution = serializedImage.resolution;

			if(serializedImage.timeStamp != null)
			{
				convertedImage.timeStamp.ulCycleCount = serializedImage.timeStamp.ulCycleCount;
				convertedImage.timeStamp.ulCycleOffset = serializedImage.timeStamp.ulCycleOffset;
				convertedImage.timeStamp.ulCycleSeconds = serializedImage.timeStamp.ulCycleSeconds;
				convertedImage.timeStamp.ulMicroSeconds = serializedImage.timeStamp.ulMicroSeconds;
				convertedImage.timeStamp.ulSeconds = serializedImage.timeStamp.ulSeconds;
			}

			convertedImage.uiBufferIndex = serializedImage.uiBufferIndex;
			convertedImage.uiCols = serializedImage.uiCols;
			convertedImage.uiDataSizeBytes = serializedImage.uiDataSizeBytes;
			convertedImage.uiRows = serializedImage.uiRows;
			// Zero full dimensions fall back to the plain row and column counts, so the texture
			// sizes below are never zero when uiRows and uiCols are set.
			convertedImage.uiFullRows = serializedImage.uiFullRows > 0 ? serializedImage.uiFullRows : serializedImage.uiRows;
			convertedImage.uiFullCols = serializedImage.uiFullCols > 0 ? serializedImage.uiFullCols : serializedImage.uiCols;

			if(serializedImage.ulReserved != null)
			{
				unsafe
				{
					// At most 3 reserved values are copied, so a longer source array is truncated
					// instead of overrunning.
					Marshal.Copy(serializedImage.ulReserved, 0, (IntPtr)convertedImage.ulReserved, Math.Min(serializedImage.ulReserved.Length, 3));
				}
			}

			return convertedImage;
		}

		private static LadybugTriplet TransformTriplet(SerializableLadybugTriplet serializableLadybugTriplet)
		{
			LadybugTriplet ladybugTriplet = new LadybugTriplet()
			{
				x = serializableLadybugTriplet.x,
				y = serializableLadybugTriplet.y,
				z = serializableLadybugTriplet.z
			};

			return ladybugTriplet;
		}

		/// <summary>
		/// CompressInWorker - jpeg compress the image using an extra thread.
		/// </summary>
		/// <param name="o"></param>
		/// 
		/// <remarks>
		/// This method has not been adequately tested.  Probably should not be used as there is plenty a time left for it.
		/// </remarks>
		unsafe private void CompressInWorker(object o)
		{

			if (o.GetType() == typeof(CompressObject))
			{
				CompressObject data = o as CompressObject;

				SerializebleConvertedLordeTec serImg = CompressAndSendLadybugImage(data.sendToServer, data.deserImage, data.texBufPtrArray, data.j);

				lock (data.images)
				{
					data.images.Add(serImg);
				}
				Interlocked.Decrement(ref threads);
			}
		}

		/// <summary>
		/// Setup the compression routine
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		private static ImageCodecInfo GetEncoder(ImageFormat format)
		{
			// JPEG is matched by format GUID among the installed codecs. The method returns null
			// when none matches.
			ImageCodecInfo[] encoders = ImageCodecInfo.GetImageDecoders();
			foreach (ImageCodecInfo codec in encoders)
			{
				if (codec.FormatID == format.Guid)
					return codec;
			}
			return null;
		}

		/// <summary>
		/// Updates the ladybug textures and wraps each of the six output textures in a LordeTec.
		/// </summary>
		/// <param name="ladybugContext"></param>
		/// <param name="deserImage"></param>
		/// <param name="texBufPtrArray"></param>
		/// <param name="highBitDepth"></param>
		/// <returns></returns>
		private unsafe List<LordeTec> CreateLordeTecs(IntPtr ladybugContext, LadybugImage deserImage, byte** texBufPtrArray, bool highBitDepth)
		{
			List<LordeTec> images = new List<LordeTec>();

			// The producer lock is held across the texture update and all six pointer reads, so
			// the pointers all belong to the same frame.
			using (this.GraphicsContextProvider.LockProducer())
			{

				Ladybug.UpdateTextures(ladybugContext, 6, texBufPtrArray, highBitDepth? LadybugPixelFormat.LadybugPixelFormat_BGRU16: LadybugPixelFormat.LadybugPixelFormat_BGRU);

				for (int j = 0; j < 6; j++)
				{
					LordeTec img = new LordeTec();
					// In compressed mode each side is halved, for example 2048x2048 becomes
					// 1024x1024 with a stride of 4096 bytes.
					img.Width = (int)(_compress ? deserImage.uiFullCols / 2: deserImage.uiFullCols);
					img.Height = (int)(_compress ? deserImage.uiFullRows / 2 : deserImage.uiFullRows);
					// Four bytes per pixel match the BGRU layout requested in UpdateTextures.
					img.Stride = img.Width * 4;

					uint* intptr = null;
					float f = 0, f3 = 0;
					Ladybug.GetOpenGLTextureID(ladybugContext, OutputImages[j], ref intptr, ref f, ref f3);
					
					// DataPtr points into SDK-owned texture memory, so it is valid only until the
					// next UpdateTextures call.
					img.DataPtr = (IntPtr)intptr;
					img.Format = LordeTecFormat.Bgra;


					img.BytesPerChannel = highBitDepth? 2 : 1;

					if (highBitDepth) //data is reported pre-converted (undivided by element size) but is really 16 bit for high bit depth
						img.Stride *= 2;

					images.Add(img);
				}
			}
			return images;
		}
	}

	public class CompressObject
	{
		public bool sendToServer;
		public LadybugImage deserImage;
		public unsafe byte** texBufPtrArray;
		public int j;
		public List<SerializebleConvertedLordeTec> images;
	}
}
