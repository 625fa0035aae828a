/*
 * Exception for license input that cannot be parsed, lacks a required part or fails verification;
 * callers catch it separately from expiry and machine-binding failures.
 */
using System;

namespace Telviren.Licensing
{
    public class CorruptLicenseException : Exception
    {
        /// <summary>
        /// Set only by the two-argument constructor; LicenseReader passes the MD5 digest of the
        /// license text there, otherwise it stays null.
        /// </summary>
        public byte[] Hash { get; set; }

        public CorruptLicenseException(string message, byte[] hash)
            : this(message)
        {
            Hash = hash;
        }

        public CorruptLicenseException(string message)
            : base(message)
        {
        }
    }
}
