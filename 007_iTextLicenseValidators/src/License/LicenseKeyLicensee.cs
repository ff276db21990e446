/*
 * Holds one licensee entry from a licence file. The constructor sets each string once and plain
 * getters return it with no parsing or checks, so expiry stays a string and any field may be null.
 * The short constructor forwards to the long one. It passes null for type, deployment type,
 * reporting type, access and secret, so those getters return null for entries built that way.
 */
using System;

namespace iText.License {
    /// <summary>
    /// The licensee entry of a licence file. The validators pass null for the two reserved slots; they are
    /// not kept.
    /// </summary>
    public class LicenseKeyLicensee {
        private String name;
        private String email;
        private String company;
        private String expireDate;
        private String key;
        private String producerLine;
        private String type;
        private String deploymentType;
        private String reportingType;
        private String version;
        private String access;
        private String secret;

        /// <summary>
        /// Argument order matters here: version moves to the twelfth position of the long
        /// constructor, after the reserved and null slots.
        /// </summary>
        public LicenseKeyLicensee(String name, String email, String company, String reserved, String expireDate,
            String key, String producerLine, String version)
            : this(name, email, company, reserved, expireDate, key, producerLine, null, null, null, null, version,
                null, null) {
        }

        /// <summary>
        /// Every parameter is a string, so swapped arguments still compile but fill the wrong
        /// fields.
        /// </summary>
        public LicenseKeyLicensee(String name, String email, String company, String reserved, String expireDate,
            String key, String producerLine, String reservedToo, String type, String deploymentType,
            String reportingType, String version, String access, String secret) {
            this.name = name;
            this.email = email;
            this.company = company;
            this.expireDate = expireDate;
            this.key = key;
            this.producerLine = producerLine;
            this.type = type;
            this.deploymentType = deploymentType;
            this.reportingType = reportingType;
            this.version = version;
            this.access = access;
            this.secret = secret;
        }

        public String GetName() {
            return name;
        }

        public String GetEmail() {
            return email;
        }

        public String GetCompany() {
            return company;
        }

        public String GetExpireDate() {
            return expireDate;
        }

        public String GetKey() {
            return key;
        }

        public String GetProducerLine() {
            return producerLine;
        }

        /// <summary>
        /// The licence type (the licensee's licensetype element).
        /// </summary>
        public new String GetType() {
            // The new modifier hides object.GetType. Through a LicenseKeyLicensee variable,
            // GetType returns this string; through an object reference, it still returns the
            // System.Type.
            return type;
        }

        public String GetDeploymentType() {
            return deploymentType;
        }

        public String GetReportingType() {
            return reportingType;
        }

        public String GetVersion() {
            return version;
        }

        public String GetAccess() {
            return access;
        }

        public String GetSecret() {
            return secret;
        }
    }
}
