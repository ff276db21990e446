/*
 * Holds one product, either an entry from a licence file or the product a caller asks about, as
 * strings set once by the constructor. Version parts stay strings until GetMajorVersion or
 * GetMinorVersion parse them with the invariant culture, so the digits read the same on any
 * machine.
 */
using System;
using System.Globalization;

namespace iText.License {
    /// <summary>
    /// A product entry of a licence file, or the product a caller asks the licence for.
    /// </summary>
    public class LicenseKeyProduct {
        private String productName;
        private String major;
        private String minor;
        private String productType;
        private String deploymentType;
        private String expireDate;
        private String platform;

        public LicenseKeyProduct(String productName, String major, String minor, String productType,
            String deploymentType, String expireDate, String platform) {
            this.productName = productName;
            this.major = major;
            this.minor = minor;
            this.productType = productType;
            this.deploymentType = deploymentType;
            this.expireDate = expireDate;
            this.platform = platform;
        }

        public String GetProductName() {
            return productName;
        }

        public String GetMajor() {
            return major;
        }

        public String GetMinor() {
            return minor;
        }

        public int GetMajorVersion() {
            // There is no fallback here as there is for the minor: a null, empty or non-numeric
            // major throws. A major of "7" gives 7.
            return int.Parse(major, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An empty minor counts as 0.
        /// </summary>
        public int GetMinorVersion() {
            // A null minor also gives 0, but "x" or "1.2" still throws FormatException, and a
            // minor of "3" gives 3.
            return String.IsNullOrEmpty(minor) ? 0 : int.Parse(minor, CultureInfo.InvariantCulture);
        }

        public String GetProductType() {
            return productType;
        }

        public String GetDeploymentType() {
            return deploymentType;
        }

        public String GetExpireDate() {
            return expireDate;
        }

        public String GetPlatform() {
            return platform;
        }
    }
}
