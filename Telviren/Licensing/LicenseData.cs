/*
 * Field-only shape of a JSON license, filled and written by Newtonsoft.Json in LicenseReader;
 * field names serve as the JSON property names.
 */
using System.Collections.Generic;

namespace Telviren.Licensing
{
    public class LicenseData
    {
        /// <summary>
        /// Shown as the activation key in License.Summary; when activationData is null,
        /// LicenseReader skips the local machine and expiry checks.
        /// </summary>
        public string key;
        public Activation activationData;

        public class Component
        {
            public string uuid;
            public string name; // The name correspond with the module name. Ex: Telviren.MoviePlayer.Annotations
            public string expirationDate;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public class Activation
        {
            public string productUuid;
            public string productName;
            public string customerIdentifier;
            public string licenseKey;
            /// <summary>
            /// Parsed by License with DateTimeStyles.RoundtripKind, so include a UTC marker or
            /// offset to fix its Kind.
            /// </summary>
            public string expirationDate;
            public string hardwareId;
            public List<Component> components;
        }
    }
}
