using System;
using System.Collections.Generic;
using System.Xml;

namespace iText.License {
    /// <summary>
    /// A validator of licence files: loads a licence root element, then answers for the licensee, its
    /// products and its configuration.
    /// </summary>
    public interface ILicenseKeyValidator {
        /// <exception cref="LicenseKeyException"/>
        void LoadLicense(XmlElement licenseKeyRoot);

        /// <exception cref="LicenseKeyException"/>
        void CheckLicense(LicenseKeyProduct product);

        void UnloadLicense();

        String[] GetLicenseeInfo();

        String[] GetProducts();

        String[] GetProductInfo(String product);

        IDictionary<String, String> GetLicenseConfiguration();
    }
}
