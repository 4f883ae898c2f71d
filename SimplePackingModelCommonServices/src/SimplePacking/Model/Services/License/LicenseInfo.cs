/*
 * Holds a single settable value: the moment a licence expires.
 */
using System;

namespace SimplePacking.Model.Services.License
{
    public class LicenseInfo
    {
        public DateTime ExpiresAt { get; set; }
    }
}
