/*
 * Checks a LadybugConverter built with a false first argument and no storage client: it takes a
 * compression setting, returns no images for a frame or for null, and can be stopped. Each test
 * creates a disposable TestLadybugContextProvider, and the converter's use stays inside that
 * provider's using block.
 */
using Core.Convertors.LadybugConvertor;
using Core.Utils.Types;
using Xunit;

namespace Tests.Storage
{
    public class LadybugConverterTests
    {
        [Fact]
        public void ConverterIsSetUpAndHandsFramesToTheLadybugSdk()
        {
            using (var ladybug = new TestLadybugContextProvider())
            {
                var converter = new LadybugConverter(false, ladybug, null);
                converter.SetCompressionMode(false);
                // The frame is 16 columns by 96 rows at one byte per pixel, so pData and
                // uiDataSizeBytes both hold 16 * 96 = 1536 bytes, and the full size is given as 16
                // by 16.
                var frame = new SerializableLadybugImage { uiCols = 16, uiRows = 96, uiFullCols = 16, uiFullRows = 16, pData = new byte[16 * 96], uiDataSizeBytes = 16 * 96 };

                // The stand-in SDK converts no frame, so there are no camera images.
                Assert.Empty(converter.ConvertToImages(frame, false));
                Assert.Empty(converter.ConvertToImages(null, false));
            }
        }

        [Fact]
        public void AConverterWithoutStorageCanBeStopped()
        {
            using (var ladybug = new TestLadybugContextProvider())
            {
                // As StorageReaderClient makes it: no storage server client.
                var converter = new LadybugConverter(false, ladybug, null);
                converter.Stop();
            }
        }
    }
}
