using System;

namespace iText.License.Util {
    /// <summary>
    /// Verifies licence signatures against the licensor's public certificate. That certificate is not part
    /// of this repository and nothing hands the worker another one, so no signature verifies here: a
    /// well-formed (Base64) signature gives false and a malformed one throws.
    /// </summary>
    public class CertificateWorker {
        /// <exception cref="FormatException">the signature is not Base64</exception>
        /// <exception cref="ArgumentNullException">there is no signature</exception>
        public bool Verify(String signatureString, String signature) {
            Convert.FromBase64String(signature);
            // Without the licensor's certificate there is no key that could verify the signature.
            return false;
        }
    }
}
