/*
 * Adapts the shared validator to a licensee with a smaller field set, no configuration section and
 * no extra product compatibility rule or post-load step. Its one side effect is a reflective reset
 * of a version holder in another assembly, run before each load and after each unload.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Common.Logging;
using iText.License.Util;
using Versions.Attributes;

namespace iText.License.Validators {
    public class LicenseKey5Validator : AbstractLicenseKeyValidator {
        public LicenseKey5Validator(CertificateWorker certificateWorker) : base(certificateWorker) {
        }

        protected internal override LicenseKeyLicensee ExtractLicensee(XmlElement licenseeElement) {
            // Builds the licensee with the version tag in the last slot and null in the fourth;
            // only email and the expire attribute are read with the extra true argument.
            return new LicenseKeyLicensee(InfoExtraction.GetLicenseElementTagValue(licenseeElement, "name"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "email", true),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "company"), null,
                InfoExtraction.GetLicenseAttribute(licenseeElement, "expire", true),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "key"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "producer"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "version"));
        }

        protected internal override IDictionary<string, string> ExtractLicenseConfiguration(
            XmlElement licenseeElement) {
            // Keys of this kind carry no configuration, so GetLicenseConfiguration returns an
            // empty map after a load.
            return CollectionUtil.EmptyMap<string, string>();
        }

        protected internal override String[] GetLicenseeInfo(LicenseKeyLicensee loadedLicensee,
            bool validLicenseeWasLoaded, bool loadedLicenseExpired) {
            if (validLicenseeWasLoaded || loadedLicenseExpired) {
                String obscuredEmail = null;
                // The obscured email is the first character followed by the Base64 of the whole
                // address's UTF-8 bytes, e.g. "ab@c" gives "aYWJAYw=="; a blank or missing email
                // leaves it null.
                if (loadedLicensee.GetEmail() != null && loadedLicensee.GetEmail().Trim().Length > 0) {
                    obscuredEmail = loadedLicensee.GetEmail().JSubstring(0, 1) +
                                    System.Convert.ToBase64String(UTF8.GetBytes(loadedLicensee.GetEmail()));
                }

                // Six entries in fixed order: name, email, company, key, producer line, obscured
                // email.
                return new String[] {
                    loadedLicensee.GetName(),
                    loadedLicensee.GetEmail(),
                    loadedLicensee.GetCompany(),
                    loadedLicensee.GetKey(),
                    loadedLicensee.GetProducerLine(),
                    obscuredEmail
                };
            }
            throw new LicenseKeyException("Loaded License has expired.");
        }

        protected internal override void CompareLicenseeInfo(LicenseKeyLicensee loadingLicensee,
            LicenseKeyLicensee loadedLicensee) {
            // On reload only name, email, company and producer line must match; key and expiry
            // date may differ.
            CompareLicenseInfoEntry(loadingLicensee.GetName(), loadedLicensee.GetName());
            CompareLicenseInfoEntry(loadingLicensee.GetEmail(), loadedLicensee.GetEmail());
            CompareLicenseInfoEntry(loadingLicensee.GetCompany(), loadedLicensee.GetCompany());
            CompareLicenseInfoEntry(loadingLicensee.GetProducerLine(), loadedLicensee.GetProducerLine());
        }

        protected internal override String[] GetProductInfo(LicenseKeyProduct product) {
            return new String[] {
                product.GetProductName(),
                product.GetMajor(),
                product.GetMinor(),
                product.GetProductType(),
                product.GetExpireDate(),
                product.GetPlatform()
            };
        }

        protected internal override String FormLicenseeSignatureString(LicenseKeyLicensee licensee) {
            // Concatenates a fixed prefix with these licensee fields in this exact order and
            // without separators; the certificate worker checks the licensee signature against it.
            return "iTextRulez" + licensee.GetName() + licensee.GetEmail() + licensee.GetCompany()
                   + licensee.GetExpireDate() + licensee.GetKey() + licensee.GetProducerLine();
        }

        protected internal override String FormProductSignature(LicenseKeyProduct product,
            LicenseKeyLicensee licensee) {
            // A product signature covers the licensee email plus the product fields, so it fails
            // if the product is paired with a licensee with another email.
            return "iTextRulez" + licensee.GetEmail() + product.GetProductName() + product.GetMajor()
                   + product.GetMinor() + product.GetProductType() + product.GetExpireDate()
                   + product.GetPlatform();
        }

        protected internal override void BeforeValidLicenseLoaded() {
            ResetKernelVersion();
        }

        protected internal override void AfterValidLicenseLoaded<T>(LicenseKeyLicensee licenseKeyLicensee,
            ICollection<T> licenseKeyProducts) {
        }

        /// <summary>
        /// No extra compatibility rule applies to this key kind.
        /// </summary>
        protected internal override void CheckProductCompatibility(LicenseKeyProduct product,
            LicenseKeyLicensee licensee) {
        }

        /// <summary>
        /// Locates the version type by reflection, using the version from
        /// KernelLegacyVersionAttribute on the LicenseKey assembly when present, and calls its
        /// static non-public AtomicSetVersion with one null argument. If that fails after the type
        /// was found, it sets the static field version to null instead and logs only when both
        /// attempts fail; if the type is not found, the failure is silent.
        /// </summary>
        private static void ResetKernelVersion() {
            Type type = null;
            try {
                var attribute = typeof(LicenseKey).GetAssembly()
                    .GetCustomAttribute(typeof(KernelLegacyVersionAttribute));
                string keyVersion = null;
                if (attribute is KernelLegacyVersionAttribute) {
                    keyVersion = ((KernelLegacyVersionAttribute)attribute).KeyVersion;
                }

                type = GetClass("iTextSharp.text.Version", "itextsharp", keyVersion);
                type.GetMethod("AtomicSetVersion", BindingFlags.Static |
                                                   BindingFlags.NonPublic).Invoke(null, new object[1]);
            }
            catch {
                if (type != null) {
                    try {
                        type.GetField("version", BindingFlags.Static |
                                                 BindingFlags.NonPublic).SetValue(null, null);
                        return;
                    }
                    catch {
                        // ignored
                    }

                    LogManager.GetLogger(typeof(LicenseKey7Validator))
                        .Error("Unable to reset kernel version in iText 5. The information in it may not " +
                               "represent actual info of load license.");
                }
            }
        }

        /// <summary>
        /// Tries the name with version, neutral culture and a fixed public key token first, then
        /// the bare "type, assembly" form. A FileLoadException from the first try is kept and
        /// logged only when the fallback also finds nothing; the result is null when neither name
        /// resolves.
        /// </summary>
        private static Type GetClass(string className, string assemblyName, string assemblyVersion) {
            var partialyQualifiedName = String.Format("{0}, {1}", className, assemblyName);
            String fullyQualifiedName = null;
            if (assemblyVersion != null) {
                fullyQualifiedName = String.Format(
                    "{0}, Version={1}, Culture=neutral, PublicKeyToken=8354ae6d2174ddca",
                    partialyQualifiedName, assemblyVersion);
            }

            Type objectType = null;
            string fileNotLoadedMessage = null;
            if (fullyQualifiedName != null) {
                try {
                    objectType = System.Type.GetType(fullyQualifiedName);
                }
                catch (System.IO.FileLoadException exc) {
                    fileNotLoadedMessage = exc.Message;
                }
            }

            if (objectType == null) {
                try {
                    objectType = System.Type.GetType(partialyQualifiedName);
                }
                catch {
                    // ignored
                    // The type is not found by providing specific or partially qualified name.
                    // The null response should be delivered.
                }

                if (objectType == null && fileNotLoadedMessage != null) {
                    LogManager.GetLogger(typeof(LicenseKey7Validator)).Error(fileNotLoadedMessage);
                }
            }

            return objectType;
        }
    }
}
