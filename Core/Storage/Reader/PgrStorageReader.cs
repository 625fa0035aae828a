using System;
using System.Data;
using System.IO;
using Core.Models;
using Core.Utils.LadyBug;
using Core.Utils.Types;

namespace Core.Storage.Reader
{
    /// <summary>
    /// Plays a Ladybug PGR stream file through the Ladybug SDK. The recording path names the
    /// .pgr file; every image of the stream is a frame, placed at the GPS position the camera
    /// stored with it.
    /// </summary>
    public class PgrStorageReader : StorageReader
    {
        private string _pgrFile;
        private IntPtr _streamContext;

        protected override void SetFileReaderPath(string path)
        {
            _pgrFile = path;
            base.SetFileReaderPath(Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Reads the stream from its start; false when the SDK cannot open it. The frames are not
        /// saved, since frames.xml would also be found for other streams in the same folder.
        /// </summary>
        protected override bool GenerateFramesList(string path, out FramesDataSet framesDataSet, bool saveFramesSet)
        {
            framesDataSet = new FramesDataSet();
            if (!OpenStream())
                return false;

            string file = Path.GetFileName(_pgrFile);
            LadybugImage image;
            for (uint index = 0; Ladybug.ReadImageFromStream(_streamContext, out image) == LadybugError.LADYBUG_OK; index++)
            {
                var row = (FramesDataSet.LocationRow)framesDataSet.Location.NewRow();
                row.GUID = Guid.NewGuid();
                row.Lattitude = image.imageInfo.dGPSLatitude;
                row.Longtitude = image.imageInfo.dGPSLongitude;
                row.Altitude = image.imageInfo.dGPSAltitude;
                row.Stamp = ToDateTime(image.timeStamp);
                row.Heading = row.Azimuth = row.Quality = row.Roll = row.Pitch = 0;
                row.NumberOfSatallites = 0;
                row.NMEA = "";
                framesDataSet.Location.Rows.Add(row);
                framesDataSet.Image.Rows.Add(Guid.NewGuid(), row.GUID, "/", file, (decimal)index);
            }
            UtilityMethods.AddHeadingToFramesDataSet(framesDataSet);
            return framesDataSet.Location.Count > 0;
        }

        /// <summary>
        /// The stream image whose number is the row's offset; null when the SDK cannot read it.
        /// </summary>
        protected override unsafe SerializableLadybugImage GetLadybugImage(DataRow[] imageRows)
        {
            LadybugImage image;
            if (!OpenStream() ||
                Ladybug.GoToImage(_streamContext, Convert.ToUInt32(imageRows[0]["Offset"])) != LadybugError.LADYBUG_OK ||
                Ladybug.ReadImageFromStream(_streamContext, out image) != LadybugError.LADYBUG_OK)
                return null;

            var result = new SerializableLadybugImage
            {
                uiCols = image.uiCols,
                uiRows = image.uiRows,
                uiFullCols = image.uiFullCols,
                uiFullRows = image.uiFullRows,
                dataFormat = (Core.Utils.Types.LadybugDataFormat)image.dataFormat,
                resolution = image.resolution,
                bStippled = image.bStippled,
                stippledFormat = (int)image.stippledFormat,
                uiDataSizeBytes = image.uiDataSizeBytes,
                uiBufferIndex = image.uiBufferIndex,
                stamp = ToDateTime(image.timeStamp),
                timeStamp = new SerializebleLadybugTimestamp { ulSeconds = image.timeStamp.ulSeconds, ulMicroSeconds = image.timeStamp.ulMicroSeconds },
                pData = new byte[image.uiDataSizeBytes]
            };
            System.Runtime.InteropServices.Marshal.Copy((IntPtr)image.pData, result.pData, 0, result.pData.Length);
            return result;
        }

        public override void Dispose()
        {
            if (_streamContext != IntPtr.Zero)
                Ladybug.DestroyStreamContext(ref _streamContext);
        }

        private bool OpenStream()
        {
            if (_streamContext != IntPtr.Zero)
                return true;
            if (Ladybug.CreateStreamContext(out _streamContext) == LadybugError.LADYBUG_OK &&
                Ladybug.InitializeStreamForReading(_streamContext, _pgrFile, false) == LadybugError.LADYBUG_OK)
                return true;
            Dispose();
            return false;
        }

        private static DateTime ToDateTime(LadybugTimestamp stamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(stamp.ulSeconds).AddTicks(stamp.ulMicroSeconds * 10L);
        }
    }
}
