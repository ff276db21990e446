/*
 * Answers every call while no license is loaded: loading, checking and each getter throw
 * LicenseFileNotLoadedException.
 */
using System.Collections.Generic;
using System.Xml;

namespace iText.License.Validators {
    /// <summary>
    /// Validator implementation when no license is loaded.
    /// </summary>
    public class NoOpValidator : ILicenseKeyValidator {
        /// <summary>
        /// LoadLicense also throws, so this object never holds a license.
        /// </summary>
        public virtual void LoadLicense(XmlElement licenseKeyRoot) {
            throw new LicenseFileNotLoadedException();
        }

        public virtual void CheckLicense(LicenseKeyProduct product) {
            throw new LicenseFileNotLoadedException();
        }

        /// <summary>
        /// Unloading is the one call that does nothing, so it can be called freely in this state.
        /// </summary>
        public virtual void UnloadLicense() {
        }

        public virtual string[] GetLicenseeInfo() {
            throw new LicenseFileNotLoadedException();
        }

        public virtual string[] GetProducts() {
            throw new LicenseFileNotLoadedException();
        }

        public virtual string[] GetProductInfo(string product) {
            throw new LicenseFileNotLoadedException();
        }

        public virtual IDictionary<string, string> GetLicenseConfiguration() {
            throw new LicenseFileNotLoadedException();
        }
    }
}
