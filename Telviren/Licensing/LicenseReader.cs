/*
 * Loads and verifies license files, then checks that the license fits this machine and has not
 * expired. V1 XML licenses are verified in-process with an RSA XML signature and bound to hashed
 * network addresses; V2 JSON licenses are verified by an external tool beside the assembly, which
 * also reports the hardware ID they must match. The tool is only used when its SHA-512 hash equals
 * a stored reference, computed once in the static constructor. Hardware ID and machine key are
 * cached in static fields after first use. ReadLicenseFromFile picks the format from the file
 * name, and CopyLicenseFile names the copy so that this choice still holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.Security.Cryptography.Xml;
using Newtonsoft.Json;

namespace Telviren.Licensing
{
    public static class LicenseReader
    {
        /// <summary>
        /// RSA public key in the .NET XML key format, loaded by ReadLicenseXmlFromString to verify
        /// V1 signatures.
        /// </summary>
        private const string PublicKeyV1 = "<RSAKeyValue><Modulus>xc0OBMEVPbysRwfNqHWasKVU9NX/5gx15O0ppjp+88L7x9gMhQMPRjPCEBIC1+31gzA3bFf8E1P8vgM4DBH8/w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        /// <summary>
        /// Passed unchanged to the tool after --public-key when verifying a V2 file.
        /// </summary>
        private const string PublicKey = "AF0AEAMO1RW+UDhZ7fouY5GAdQKSAB1divnA/GSIJ16UljG/cz3T4AA=";
        private static string _licenseTool = "";
        private static string _hardwareId = null;
        private static byte[] _machineKey = null;
        /// <summary>
        /// Expected tool hash in BitConverter's dash-separated uppercase hex, the same form
        /// HashTool is built in.
        /// </summary>
        private static string ReferenceHashTool = "6C-9C-2C-25-10-94-7D-66-D6-8D-14-7D-7A-E6-2D-62-82-77-EC-87-B3-56-94-0B-C7-87-A5-3A-63-2B-82-25-5E-EB-4B-FD-97-88-FE-AD-3E-59-0E-90-2C-12-3A-E7-BD-D0-1E-29-B3-F4-07-D1-F6-E1-2F-59-12-85-B0-0F";
        /// <summary>
        /// Stays empty when the tool file cannot be opened or hashed, which makes HasLicenseTool
        /// false.
        /// </summary>
        public static string HashTool = "";

        /// <summary>
        /// Computed on first access from the first network interface and then reused for the life
        /// of the process.
        /// </summary>
        public static byte[] MachineKey
        {
            get
            {
                if (_machineKey == null)
                    _machineKey = GetMachineKeys().First();
                return _machineKey;
            }
        }

        /// <summary>
        /// Runs once before the first use of the class, so HashTool reflects the tool file as it
        /// was at that moment.
        /// </summary>
        static LicenseReader()
        {
            _licenseTool = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "telviren_app_lic_module_exe.exe");

            try {
                using (SHA512 sha512 = SHA512.Create()) {
                    using (FileStream infoFileStream = File.OpenRead(LicenseTool))
	                {
                        byte[] hash = sha512.ComputeHash(infoFileStream);
                        HashTool = BitConverter.ToString(hash);
	                }
                }
            } catch (Exception ) {
            }
        }

        public static string LicenseTool {
            get {
                return _licenseTool;
            }
        }

        /// <summary>
        /// A modified or replaced tool gives a different hash and is treated as absent.
        /// </summary>
        public static bool HasLicenseTool {
            get {
                return (HashTool == ReferenceHashTool);
            }
        }

        // returns null if the tool is not found
        public static string HardwareID {
            // Only a zero exit code stores a value, so a failed run is retried on the next access.
            get {
                if (_hardwareId == null && HasLicenseTool) {
                    Process p = RunTool("--hardware-id");
                    if (p.ExitCode == 0) {
                        string result = p.StandardOutput.ReadToEnd();
                        // Keeps the text between the first and second colon, trimmed: output
                        // "Hardware ID: A1B2\n" yields "A1B2".
                        _hardwareId = result.Split(':')[1].Trim();
                    }
                }

                return _hardwareId;
            }
        }

        private static LicenseData ReadLicenseDataFromFile(string path)
        {
            using (var reader = new StreamReader(path))
            {
                var contents = reader.ReadToEnd();
                return ParseLicense(contents);
            }
        }

        /// <summary>
        /// Only the exact name Telviren.lic takes the signed XML route; every other name, including
        /// other .lic files, is read as JSON.
        /// </summary>
        public static License ReadLicenseFromFile(string path)
        {
            if (Path.GetFileName(path) == License.DefaultLicenseFileV1)
            {
                var xmlDocument = ReadLicenseXmlFromFile(Path.GetFullPath(path));
                return ReadLicense(path, xmlDocument);
            }

            var licenseData = ReadLicenseDataFromFile(path);
            return ReadLicense(path, licenseData);
        }

        public static string CopyLicenseFile(string path)
        {
            //Create data directory if it doesn't exist yet
            if (!Directory.Exists(License.AppDataLicenseLocation))
                Directory.CreateDirectory(License.AppDataLicenseLocation);

            // Any .lic extension is renamed to Telviren.lic so ReadLicenseFromFile later picks the
            // XML route for it.
            var destinationFileName = Path.Combine(License.AppDataLicenseLocation,
                Path.GetExtension(path) == ".lic" ? License.DefaultLicenseFileV1 : License.DefaultLicenseFile);

            // Overwrites an earlier copy; the returned path is the first one FindLicenseFile
            // checks.
            File.Copy(path, destinationFileName, true);

            return destinationFileName;
        }

        /// <summary>
        /// Only JSON syntax errors become CorruptLicenseException; other exceptions from
        /// Newtonsoft.Json pass through unchanged.
        /// </summary>
        public static LicenseData ParseLicense(string contents)
        {
            try
            {
                return JsonConvert.DeserializeObject<LicenseData>(contents);
            }
            catch (JsonReaderException e)
            {
                throw new CorruptLicenseException(e.Message);
            }
        }

        public static string SerializeLicense(LicenseData data)
        {
            try
            {
                return JsonConvert.SerializeObject(data, Newtonsoft.Json.Formatting.Indented);
            }
            catch (JsonReaderException e)
            {
                throw new CorruptLicenseException(e.Message);
            }
        }


        /// <summary>
        /// The document's signature is already checked; the machine check runs before the expiry
        /// check, so a license that is both foreign and expired reports the machine mismatch.
        /// </summary>
        private static License ReadLicense(string path, XmlDocument doc)
        {
            var license = new License(doc, path);
            CheckMachineKey(license);
            CheckExpirationDate(license);
            return license;
        }

        /// <summary>
        /// With activation data, binding and expiry are checked locally before the tool runs;
        /// without it they are skipped, but the final constructor then throws
        /// CorruptLicenseException for the missing activation data even after the tool accepts the
        /// file.
        /// </summary>
        private static License ReadLicense(string path, LicenseData licenseData)
        {
            License license = null;
            if (licenseData.activationData != null)
            {
                license = new License(licenseData, path);
                CheckMachineKey(license);
                CheckExpirationDate(license);
            }

            if (!HasLicenseTool) {
                throw new CorruptLicenseException("License tool not found, the license cannot be verified.");
            }

            {
                // The path is wrapped in quotes with escaped inner quotes because RunTool joins
                // arguments with plain spaces; for C:\x.json the argument text is "\"C:\x.json\"".
                Process p = RunTool("--public-key", PublicKey, "--license", string.Format("\"\\\"{0}\\\"\"", path));

                // A nonzero exit code means rejection; the tool's error text becomes the exception
                // message when it has any.
                if (p.ExitCode != 0) {
                    string error = p.StandardError.ReadToEnd();
                    if (!string.IsNullOrWhiteSpace(error)) {
                        throw new CorruptLicenseException(error);
                    } else {
                        throw new CorruptLicenseException("Unkown license error.");
                    }
                } else {
                    string result = p.StandardOutput.ReadToEnd();
                    // The tool's success output is echoed to the console only.
                    Console.WriteLine(result);
                }
            }

            // The file is read and parsed again, so the returned license reflects its contents as
            // they are after the tool check.
            return new License(ReadLicenseDataFromFile(path), path);
        }
        /// <summary>
        /// Treats the text as a V1 XML license; its MD5 digest labels any corruption error, and the
        /// license's File is null.
        /// </summary>
        public static License ReadLicenseFromString(string contents)
        {
            var xmlDocument = ReadLicenseXmlFromString(
                contents, CalculateHash(Encoding.UTF8.GetBytes(contents)));

            return ReadLicense(null, xmlDocument);
        }

        /// <summary>
        /// A license without an expiration date never expires; the stored value is compared with
        /// the UTC clock without converting its Kind.
        /// </summary>
        private static void CheckExpirationDate(License license)
        {
            if (license.ExpirationDate == null)
                return;

            if (license.ExpirationDate < DateTime.UtcNow)
            {
                throw new ExpiredLicenseException(license.ExpirationDate.Value);
            }
        }

        /// <summary>
        /// Blocks until the tool exits, then returns the finished process so callers read its exit
        /// code and captured output.
        /// </summary>
        private static Process RunTool(params string[] argumets) {
            var proc = new System.Diagnostics.Process {
                StartInfo = new System.Diagnostics.ProcessStartInfo {
                    UseShellExecute = false, 
                    RedirectStandardOutput=true, 
                    RedirectStandardError = true, 
                    CreateNoWindow = true,
                    FileName = LicenseTool,
                    Arguments = String.Join(" ", argumets)
                }
            };

            proc.Start();
            proc.WaitForExit();

            return proc;
        }

        private static void CheckMachineKey(License license)
        {
            if (license.Version == LicenseVersion.V2)
            {
                // A missing tool makes LicenseReader.HardwareID null, so every V2 license fails
                // this check.
                if ( license.HardwareID == null || license.HardwareID != LicenseReader.HardwareID )
                {
                    throw new InvalidMachineKeyException(HardwareID ?? "");
                }
            }
            else if (license.Version == LicenseVersion.V1)
            {
                // A V1 license without an id attribute is accepted on any machine.
                if (license.MachineKey == null)
                    return;

                IEnumerable<byte[]> machineKeys = GetMachineKeys();

                if (!machineKeys.Any(b => b.SequenceEqual(license.MachineKey)))
                {
                    throw new InvalidMachineKeyException(
                        Convert.ToBase64String(machineKeys.First()));
                }
            }
            else
            {
                throw new InvalidMachineKeyException("");
            }
        }

        /// <summary>
        /// One 20-byte SHA-1 key per network interface, from its MAC bytes followed by the UTF-8
        /// computer name; six MAC bytes and the name "PC1" hash nine bytes.
        /// </summary>
        private static IEnumerable<byte[]> GetMachineKeys()
        {
            // Deferred query, so each enumeration of the result lists the adapters and hashes
            // again.
            IEnumerable<byte[]> macAddresses =
                NetworkInterface.GetAllNetworkInterfaces()
                .Select(n => n.GetPhysicalAddress().GetAddressBytes());

            if (!macAddresses.Any())
            {
                // If there is no network adapter (which is quite unlikely), set a value.
                // Otherwise LINQ will throw an exception for trying to retrieve the first of an empty list.
                macAddresses = new List<byte[]> { new byte[0] };
            }

            // Every key includes the computer name, so renaming the computer changes all keys.
            byte[] computerNameBytes = Encoding.UTF8.GetBytes(Environment.MachineName);

            return macAddresses.Select(b =>
                new SHA1Managed().ComputeHash(b.Concat(computerNameBytes).ToArray()));
        }

        /// <summary>
        /// Parses the text, then checks the first XML-DSig Signature element against PublicKeyV1;
        /// the hash argument only labels the exceptions thrown here.
        /// </summary>
        private static XmlDocument ReadLicenseXmlFromString(string contents, byte[] hash)
        {
            var licenseXml = new XmlDocument();

            try
            {
                licenseXml.LoadXml(contents);
            }
            catch (XmlException)
            {
                throw new CorruptLicenseException("Invalid XML", hash);
            }

            var rsa = new RSACryptoServiceProvider();
            rsa.FromXmlString(PublicKeyV1);

            var namespaceManager = new XmlNamespaceManager(licenseXml.NameTable);
            // Registers the standard XML-DSig namespace so the XPath below can match Signature
            // elements by namespace.
            namespaceManager.AddNamespace("sig", "http://www.w3.org/2000/09/xmldsig#");

            var signedXml = new SignedXml(licenseXml);
            var signatureNode = (XmlElement)licenseXml.SelectSingleNode(
                "//sig:Signature", namespaceManager);
            signedXml.LoadXml(signatureNode);

            if (!signedXml.CheckSignature(rsa))
            {
                throw new CorruptLicenseException("Could not validate xml signature", hash);
            }

            return licenseXml;
        }

        
        private static XmlDocument ReadLicenseXmlFromFile(string path)
        {
            // Text is used for parsing, while the raw bytes give the digest, so it covers the file
            // exactly as stored.
            var contents = File.ReadAllText(path);

            return ReadLicenseXmlFromString(
                contents, CalculateHash(File.ReadAllBytes(path)));
        }

        /// <summary>
        /// Returns a 16-byte MD5 digest, used only to identify the input in
        /// CorruptLicenseException.
        /// </summary>
        private static byte[] CalculateHash(byte[] input)
        {
            MD5 md5 = MD5.Create();
            return md5.ComputeHash(input);
        }
    }
}
