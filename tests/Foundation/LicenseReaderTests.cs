/*
 * Checks the license reader. Reading a file fails while no license tool is present, license JSON
 * maps onto the data object's fields, and text that is not JSON becomes a CorruptLicenseException.
 */
using System.IO;
using Telviren.Licensing;
using Xunit;

namespace Tests.Foundation
{
    public class LicenseReaderTests
    {
        private const string Json = "{ \"key\": \"K-1\", \"activationData\": { \"productName\": \"Viewer\", \"hardwareId\": \"HW\", \"expirationDate\": \"2099-01-01\", \"components\": [ { \"name\": \"Annotations\" } ] } }";

        [Fact]
        public void WithoutLicenseToolALicenseFileIsRefused()
        {
            // The first test depends on this: with a license tool installed, the file would be
            // read instead of refused.
            Assert.False(LicenseReader.HasLicenseTool);
            var path = Path.Combine(Path.GetTempPath(), "license-test.json");
            File.WriteAllText(path, "{ \"key\": \"K-1\" }");
            var e = Assert.Throws<CorruptLicenseException>(() => LicenseReader.ReadLicenseFromFile(path));
            Assert.Contains("License tool not found", e.Message);
        }

        [Fact]
        public void LicenseJsonIsParsedAndBrokenJsonRefused()
        {
            var data = LicenseReader.ParseLicense(Json);
            Assert.Equal("K-1", data.key);
            Assert.Equal("HW", data.activationData.hardwareId);
            Assert.Equal("Annotations", data.activationData.components[0].name);
            Assert.Throws<CorruptLicenseException>(() => LicenseReader.ParseLicense("not a licence"));
        }
    }
}
