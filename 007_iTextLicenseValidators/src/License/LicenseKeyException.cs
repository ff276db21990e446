using System;

namespace iText.License {
    /// <summary>
    /// Thrown when a licence file is refused or a licence check fails.
    /// </summary>
    public class LicenseKeyException : Exception {
        public LicenseKeyException(String message) : base(message) {
        }
    }
}
