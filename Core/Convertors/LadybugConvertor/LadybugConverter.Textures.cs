using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Core.Utils.LadyBug;
using Core.Utils.Types;
using ObneNex.Interfaces;

namespace Core.Convertors.LadybugConvertor
{
	public partial class LadybugConverter
	{
		/// <summary>
		/// Converts one raw Ladybug frame into its six camera images, JPEG compressed. With
		/// sendToServer each image also goes to the storage server. When the SDK cannot convert
		/// the frame, the list is empty.
		/// </summary>
		public unsafe List<SerializebleConvertedLordeTec> ConvertToImages(SerializableLadybugImage serializedImage, bool sendToServer)
		{
			var images = new List<SerializebleConvertedLordeTec>();
			ConvertTextures(serializedImage, (image, texBufPtrArray) =>
			{
				for (int j = 0; j < 6; j++)
					images.Add(CompressAndSendLadybugImage(sendToServer, image, texBufPtrArray, j));
			});
			return images;
		}

		/// <summary>
		/// Converts one raw Ladybug frame into its six camera images as BGRU LordeTecs, in camera
		/// order. When the SDK cannot convert the frame, the list is empty.
		/// </summary>
		public unsafe List<LordeTec> ConvertToLordeTecs(SerializableLadybugImage serializedImage)
		{
			var images = new List<LordeTec>();
			ConvertTextures(serializedImage, (image, texBufPtrArray) =>
			{
				int width = (int)(_compress ? image.uiFullCols / 2 : image.uiFullCols);
				int height = (int)(_compress ? image.uiFullRows / 2 : image.uiFullRows);
				for (int j = 0; j < 6; j++)
				{
					var data = new byte[width * height * 4];
					System.Runtime.InteropServices.Marshal.Copy((IntPtr)texBufPtrArray[j], data, 0, data.Length);
					images.Add(new LordeTec { Width = width, Height = height, Stride = width * 4, BytesPerChannel = 1, Format = LordeTecFormat.Bgra, Data = data });
				}
			});
			return images;
		}

		private unsafe delegate void TexturesConverted(LadybugImage image, byte** texBufPtrArray);

		/// <summary>
		/// Has the SDK convert the frame into six BGRU textures and hands them on while they are
		/// pinned; nothing is handed on when the SDK cannot convert the frame.
		/// </summary>
		private unsafe void ConvertTextures(SerializableLadybugImage serializedImage, TexturesConverted converted)
		{
			if (serializedImage == null || serializedImage.pData == null)
				return;

			LadybugImage image = UnserializeImage(serializedImage);
			// Six full resolution (1616x1232) BGRU textures one after the other, as many bytes as
			// BufferTrickStruct reserves.
			if (textureBuffer == null)
				textureBuffer = new byte[6 * 1616 * 1232 * 4];
			int textureSize = textureBuffer.Length / 6;

			fixed (byte* data = serializedImage.pData, textures = textureBuffer)
			{
				image.pData = data;
				byte** texBufPtrArray = stackalloc byte*[6];
				for (int j = 0; j < 6; j++)
					texBufPtrArray[j] = textures + j * textureSize;

				using (ILadybugContextHandle contextHandle = _contextProvider.LockContext())
				{
					LadybugError error = Ladybug.ConvertImage(contextHandle.Context, ref image, texBufPtrArray, LadybugPixelFormat.LadybugPixelFormat_BGRU);
					if (error != LadybugError.LADYBUG_OK)
					{
						Console.WriteLine("Could not convert Ladybug image: {0}", error);
						return;
					}
				}
				converted(image, texBufPtrArray);
			}
		}

		/// <summary>
		/// JPEG compresses texture j (camera j + 1, halved in compressed mode) and stamps it with
		/// the frame's camera time.
		/// </summary>
		private unsafe SerializebleConvertedLordeTec CompressAndSendLadybugImage(bool sendToServer, LadybugImage deserImage, byte** texBufPtrArray, int j)
		{
			int width = (int)(_compress ? deserImage.uiFullCols / 2 : deserImage.uiFullCols);
			int height = (int)(_compress ? deserImage.uiFullRows / 2 : deserImage.uiFullRows);

			var image = new SerializebleConvertedLordeTec();
			image.cam = j + 1;
			image.stamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(deserImage.timeStamp.ulSeconds).AddTicks(deserImage.timeStamp.ulMicroSeconds * 10L);
			using (var bitmap = new Bitmap(width, height, width * 4, System.Drawing.Imaging.PixelFormat.Format32bppRgb, (IntPtr)texBufPtrArray[j]))
			using (var stream = new MemoryStream())
			{
				if (_jpgEncoder != null)
					bitmap.Save(stream, _jpgEncoder, _encoderParameters);
				else
					bitmap.Save(stream, ImageFormat.Jpeg);
				image.imageData = stream.ToArray();
			}

			if (sendToServer)
				storageClient.SendGrabberImage(image);
			return image;
		}
	}
}
