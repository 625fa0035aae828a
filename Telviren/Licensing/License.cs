/*
 * Holds one parsed license in either of two formats: V1 is an XML document whose fields come from
 * attributes and child nodes, V2 is deserialized JSON LicenseData. Each constructor fills the same
 * properties (Name, ExpirationDate, binding identifier, Modules), so later checks and HasModule
 * work without caring about the format. Constructors throw CorruptLicenseException when a required
 * part is absent but do not check signatures, machines or dates; LicenseReader does that around
 * them. FindLicenseFile and AppDataLicenseLocation locate the file that LicenseReader later opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Xml;

namespace Telviren.Licensing
{
    /// <summary>
    /// V1 marks an XML license bound by MachineKey; V2 marks a JSON license bound by the HardwareID
    /// string.
    /// </summary>
    public enum LicenseVersion
    {
        V1,
        V2
    }

    public class License
    {
        /// <summary>
        /// Assigned only by the LicenseData constructor, so it is null for V1 licenses and Summary
        /// reads it only for V2.
        /// </summary>
        private LicenseData _licenseData;
        private LicenseVersion _version;

        public string Name { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// V1 binding: the base64-decoded id attribute; null means the license is valid on any
        /// computer.
        /// </summary>
        public byte[] MachineKey { get; set; }

        /// <summary>
        /// For V1 this is the same id attribute before decoding; for V2 it must equal the
        /// identifier reported by the license tool.
        /// </summary>
        public string HardwareID { get; set; }

        public IEnumerable<string> Modules { get; set; }

        public string File { get; set; }

        public LicenseData LicenseData { get { return _licenseData; } }
        public LicenseVersion Version { get { return _version; } }

        /// <summary>
        /// Builds a V1 license in memory with no modules and no machine binding, so Summary reports
        /// "Any computer." and HasModule returns false.
        /// </summary>
        public License(string name, DateTime expirationDate, string file)
        {
            File = file;
            Name = name;
            ExpirationDate = expirationDate;
            Modules = new List<string>();
            _version = LicenseVersion.V1;
        }

        /// <summary>
        /// The contents argument is not read; Name, ExpirationDate and Modules stay null, so
        /// HasModule returns false for every module.
        /// </summary>
        public License(string contents)
        {
            File = string.Empty;
            _version = LicenseVersion.V1;
        }

        /// <summary>
        /// Expects a /license root: expiration and id attributes are optional, while the name text
        /// and the modules element are required and throw CorruptLicenseException when missing.
        /// </summary>
        public License(XmlDocument xml, string file)
        {
            File = file;
            _version = LicenseVersion.V1;

            XmlNode expirationAttibute = xml.SelectSingleNode("/license/@expiration");
            if (expirationAttibute != null)
            {
                // The attribute must match yyyy-MM-dd exactly; the resulting DateTime has Kind
                // Unspecified and no time part.
                ExpirationDate = DateTime.ParseExact(
                    expirationAttibute.Value, "yyyy-MM-dd",
                    CultureInfo.InvariantCulture);
            }

            XmlNode idAttribute = xml.SelectSingleNode("/license/@id");
            if (idAttribute != null)
            {
                HardwareID = idAttribute.Value;
                // Convert.FromBase64String throws FormatException when the id is not valid base64.
                MachineKey = Convert.FromBase64String(idAttribute.Value);
            }

            XmlNode nameNode = xml.SelectSingleNode("/license/name/text()");
            if (nameNode == null)
                throw new CorruptLicenseException("No name found in license");

            Name = nameNode.Value;

            XmlElement modules = (XmlElement) xml.SelectSingleNode("/license/modules");
            if (modules == null)
            {
                throw new CorruptLicenseException(
                    "No modules information found in license");
            }

            // Only element children count, so comments and whitespace between module entries are
            // skipped; each element supplies its name attribute.
            Modules = modules.ChildNodes.OfType<XmlElement>()
                .Select(e => e.Attributes["name"].Value).ToList();
        }

        /// <summary>
        /// Builds multi-line display text; a V2 license without activation data shows only its key,
        /// and V1 reports whether it is tied to one machine.
        /// </summary>
        public string Summary
        {
            get
            {
                if (_version == LicenseVersion.V2)
                {
                    var builder = new StringBuilder();
                    if (LicenseData.activationData != null)
                    {
                        builder.AppendFormat(" {0} license", LicenseData.activationData.productName);
                        builder.AppendLine();
                        builder.AppendLine();
                        builder.AppendFormat(" License key: {0}", LicenseData.activationData.licenseKey);
                        builder.AppendLine();
                        builder.AppendFormat(" Activation key: {0}", LicenseData.key);
                        builder.AppendLine();
                        // A null expiration formats as an empty string; a set one uses the current
                        // culture's date format.
                        builder.AppendFormat(" Expiration: {0}", ExpirationDate);
                        builder.AppendLine();
                        builder.AppendLine();
                        builder.AppendFormat(" Licensee: {0}", LicenseData.activationData.customerIdentifier);
                        builder.AppendLine();
                        builder.AppendFormat(" Hardware ID: {0}", LicenseData.activationData.hardwareId);
                    }
                    else
                    {
                        builder.AppendFormat(" License key: {0}", LicenseData.key); 
                    }

                    return builder.ToString();
                }
                
                if (_version == LicenseVersion.V1)
                {
                    var builder = new StringBuilder();
                    builder.AppendFormat("Telviren Web Player license");
                    builder.AppendLine();
                    builder.AppendLine();
                    builder.AppendFormat(" Licensed to {0}", Name);
                    builder.AppendLine();
                    builder.AppendFormat(" Expiration: {0}", ExpirationDate);
                    builder.AppendLine();
                    if (HardwareID != null)
                    {
                        builder.AppendFormat(" Machine Key, only this computer: {0}", HardwareID);
                    }
                    else
                    {
                        builder.AppendFormat(" Any computer.");
                    }
                    builder.AppendLine();

                    return builder.ToString();
                }
                // Reached only when _version holds a value outside the two enum members.
                return "Invalid License.";
            }
        }

        /// <summary>
        /// Checks activation data, expiration, hardware ID, customer and components in that order
        /// and throws at the first one missing.
        /// </summary>
        public License(LicenseData licenseData, string file)
        {
            File = file;
            _licenseData = licenseData;
            _version = LicenseVersion.V2;

            if (licenseData.activationData == null)
            {
                throw new CorruptLicenseException(
                    "No activation data found in license");
            }


            // Expire date
            if (licenseData.activationData.expirationDate == null)
            {
                throw new CorruptLicenseException(
                    "No expiration date found in license");
            }

            // RoundtripKind keeps the Kind in the text: a trailing Z gives a UTC value, no offset
            // gives Unspecified.
            ExpirationDate = DateTime.Parse(licenseData.activationData.expirationDate, null, DateTimeStyles.RoundtripKind);

            // hardwareId
            if (licenseData.activationData.hardwareId == null)
            {
                throw new CorruptLicenseException(
                    "No hardware ID found in license");
            }
            HardwareID = licenseData.activationData.hardwareId;

            // CustomerIdentifier
            if (licenseData.activationData.customerIdentifier == null)
                throw new CorruptLicenseException("No name found in license");
            Name = licenseData.activationData.customerIdentifier;

            if (licenseData.activationData.components == null)
            {
                throw new CorruptLicenseException(
                    "No components information found in license");
            }
            // Only component names are kept; each component's own expirationDate is not read here.
            Modules = licenseData.activationData.components.Select(component => component.name).ToList();
        }

        public bool HasModule(string moduleName)
        {
            // Case-sensitive ordinal comparison, so "telviren.movieplayer.core" does not match
            // Modules.ObneNexCore.
            return Modules != null && Modules.Any(m => m.Equals(moduleName));
        }

        /// <summary>
        /// The JSON file name is searched for before the V1 name in every candidate directory.
        /// </summary>
        public static string DefaultLicenseFile = "telviren_geosuite_license.json";
        public static string DefaultLicenseFileV1 = "Telviren.lic";

        /// <summary>
        /// Returns the first existing path in the order: per-user app data folder, current
        /// directory, assembly folder, trying the JSON name in all three before the V1 name;
        /// returns null when neither exists.
        /// </summary>
        public static string FindLicenseFile()
        {
            var candidates = new List<string>
            {
                AppDataLicenseLocation,
                Directory.GetCurrentDirectory(),
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
            };

            // Distinct drops a folder listed twice, such as the current directory equal to the
            // assembly folder, but only when the strings match exactly.
            foreach (var dir in candidates.Distinct())
            {
                var path = Path.Combine(dir, DefaultLicenseFile);
                if (System.IO.File.Exists(path))
                    return path;
            }


            foreach (var dir in candidates.Distinct())
            {
                var path = Path.Combine(dir, DefaultLicenseFileV1);
                if (System.IO.File.Exists(path))
                    return path;
            }

            return null;
        }

        /// <summary>
        /// Subfolder of the roaming application data folder; CopyLicenseFile writes here and
        /// FindLicenseFile looks here first.
        /// </summary>
        public static string AppDataLicenseLocation
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Telviren View and Explore");
            }
        }
    }
}
