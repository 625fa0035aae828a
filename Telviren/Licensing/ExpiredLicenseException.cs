/*
 * Exception raised when a license's expiration date is earlier than the current UTC time, carrying
 * that date for display.
 */
using System;

namespace Telviren.Licensing
{
    public class ExpiredLicenseException : Exception
    {
        public DateTime ExpirationDate { get; set; }

        public ExpiredLicenseException(DateTime expirationDate)
        {
            ExpirationDate = expirationDate;
        }
    }
}
