/*
 * Adapts the shared validator to a licensee with type, deployment, reporting, version, access and
 * secret fields and a configuration section. Loading resets a kernel version holder by reflection.
 * When the licensee or any product has a volume type, a load also requires a volume-counter
 * assembly, whose Update method runs again after each unload. A static constructor registers event
 * contexts with the kernel's context manager once, when the type is first used, and reflective
 * lookups go through GetClass, which prefers the assembly version recorded in attributes on the
 * LicenseKey assembly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using Common.Logging;
using iText.License.Util;
using Versions.Attributes;
using LogManager = Common.Logging.LogManager;

namespace iText.License.Validators {
    public class LicenseKey7Validator : AbstractLicenseKeyValidator {
        /// <summary>
        /// Each call pairs namespaces with event ids, e.g. iText.Layout maps to both iText and
        /// iText.Typography; RegisterEventContext catches every exception, so type initialization
        /// does not fail here.
        /// </summary>
        static LicenseKey7Validator() {
            RegisterEventContext(
                CollectionUtil.AsList("iText.Dito"),
                CollectionUtil.AsList("iText.Dito"));
            RegisterEventContext(
                CollectionUtil.AsList("SolviMex.Pdf2Data"),
                CollectionUtil.AsList("SolviMex.Pdf2Data"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.Typography"),
                CollectionUtil.AsList("iText.Typography"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.PdfRender"),
                CollectionUtil.AsList("iText.PdfRender"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.Pdfoptimizer"),
                CollectionUtil.AsList("iText.Pdfoptimizer"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.Pdfoffice"),
                CollectionUtil.AsList("iText.Pdfoffice"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.Layout"),
                CollectionUtil.AsList("iText", "iText.Typography"));
            RegisterEventContext(
                CollectionUtil.AsList("iText.Html2pdf"),
                CollectionUtil.AsList("iText.Html2pdf", "iText.Typography"));
        }

        public LicenseKey7Validator(CertificateWorker certificateWorker) : base(certificateWorker) {
        }

        /// <summary>
        /// Skips the base check only for the two named products and only when IsCalledFromDito
        /// reports true; every other call goes through the base rules.
        /// </summary>
        public override void CheckLicense(LicenseKeyProduct product) {
            if (product != null && ("pdfCalligraph".Equals(product.GetProductName())
                                    || "pdfHtml".Equals(product.GetProductName()))
                                && IsCalledFromDito() == true
            ) {
                return;
            }
            base.CheckLicense(product);
        }

        public override void UnloadLicense() {
            base.UnloadLicense();
            // Runs after the base reset; the result is ignored, but a LicenseKeyException from the
            // counter still propagates.
            UpdateVolumeCounter();
        }

        protected internal override LicenseKeyLicensee ExtractLicensee(XmlElement licenseeElement) {
            // Passes null in the fourth and eighth constructor slots; the order matters because
            // the getters used in the signature strings read these slots.
            return new LicenseKeyLicensee(InfoExtraction.GetLicenseElementTagValue(licenseeElement, "name"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "email", true),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "company"), null,
                InfoExtraction.GetLicenseAttribute(licenseeElement, "expire", true),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "key"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "producer"), null,
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "licensetype"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "deploymenttype"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "reportingtype"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "version"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "access"),
                InfoExtraction.GetLicenseElementTagValue(licenseeElement, "secret"));
        }

        protected internal override IDictionary<string, string> ExtractLicenseConfiguration(
            XmlElement licenseeElement) {
            // Reads the children and attributes of the configuration element into a map; the base
            // class wraps it read-only or substitutes an empty map for null.
            return InfoExtraction.GetChildElementsAndAttributes(licenseeElement, "configuration");
        }

        protected internal override String[] GetLicenseeInfo(LicenseKeyLicensee loadedLicensee,
            bool validLicenseeWasLoaded, bool loadedLicenseExpired) {
            if (validLicenseeWasLoaded) {
                String obscuredEmail = null;
                if (loadedLicensee.GetEmail() != null && loadedLicensee.GetEmail().Trim().Length > 0) {
                    obscuredEmail = loadedLicensee.GetEmail().JSubstring(0, 1) +
                                    System.Convert.ToBase64String(UTF8.GetBytes(loadedLicensee.GetEmail()));
                }
                // An empty version string is reported as "7.0"; a null version is passed through
                // unchanged.
                String ver = "".Equals(loadedLicensee.GetVersion()) ? "7.0" : loadedLicensee.GetVersion();
                // Twelve entries: the six of the smaller layout, then version, the expiry flag as
                // lowercase "true" or "false", type, access, secret and reporting type.
                return new String[] {
                    loadedLicensee.GetName(),
                    loadedLicensee.GetEmail(),
                    loadedLicensee.GetCompany(),
                    loadedLicensee.GetKey(),
                    loadedLicensee.GetProducerLine(),
                    obscuredEmail,
                    ver,
                    loadedLicenseExpired.ToString().ToLowerInvariant(),
                    loadedLicensee.GetType(),
                    loadedLicensee.GetAccess(),
                    loadedLicensee.GetSecret(),
                    loadedLicensee.GetReportingType()
                };
            }
            throw loadedLicenseExpired
                ? new LicenseKeyException("Loaded License has expired.")
                : new LicenseFileNotLoadedException();
        }

        protected internal override void CompareLicenseeInfo(LicenseKeyLicensee loadingLicensee,
            LicenseKeyLicensee loadedLicensee) {
            // On reload every compared field must match, including access and secret; only key and
            // expiry date may differ.
            CompareLicenseInfoEntry(loadingLicensee.GetName(), loadedLicensee.GetName());
            CompareLicenseInfoEntry(loadingLicensee.GetEmail(), loadedLicensee.GetEmail());
            CompareLicenseInfoEntry(loadingLicensee.GetCompany(), loadedLicensee.GetCompany());
            CompareLicenseInfoEntry(loadingLicensee.GetType(), loadedLicensee.GetType());
            CompareLicenseInfoEntry(loadingLicensee.GetDeploymentType(), loadedLicensee.GetDeploymentType());
            CompareLicenseInfoEntry(loadingLicensee.GetReportingType(), loadedLicensee.GetReportingType());
            CompareLicenseInfoEntry(loadingLicensee.GetVersion(), loadedLicensee.GetVersion());
            CompareLicenseInfoEntry(loadingLicensee.GetProducerLine(), loadedLicensee.GetProducerLine());
            CompareLicenseInfoEntry(loadingLicensee.GetAccess(), loadedLicensee.GetAccess());
            CompareLicenseInfoEntry(loadingLicensee.GetSecret(), loadedLicensee.GetSecret());
        }

        protected internal override String[] GetProductInfo(LicenseKeyProduct product) {
            return new string[] {
                product.GetProductName(),
                product.GetMajor(),
                product.GetMinor(),
                product.GetProductType(),
                product.GetExpireDate(),
                product.GetPlatform()
            };
        }

        protected internal override String FormLicenseeSignatureString(LicenseKeyLicensee licensee) {
            // Same prefix-and-concatenate scheme, extended with type, reporting type, version,
            // access and secret; the field order must stay as it was signed.
            return "iTextRulez" + licensee.GetName() + licensee.GetEmail() + licensee.GetCompany()
                                + licensee.GetExpireDate() + licensee.GetKey() + licensee.GetProducerLine()
                                + licensee.GetType() + licensee.GetReportingType() + licensee.GetVersion()
                                + licensee.GetAccess() + licensee.GetSecret();
        }

        protected internal override String FormProductSignature(LicenseKeyProduct product,
            LicenseKeyLicensee licensee) {
            // Appends the licensee type after the product fields, so a product signature fails if
            // the licensee type changes.
            return "iTextRulez" + licensee.GetEmail() + product.GetProductName() + product.GetMajor()
                                + product.GetMinor() + product.GetProductType() + product.GetExpireDate()
                                + product.GetPlatform() + licensee.GetType();
        }

        protected internal override void BeforeValidLicenseLoaded() {
            ResetKernelVersion();
        }

        protected internal override void AfterValidLicenseLoaded<T>(LicenseKeyLicensee licenseKeyLicensee,
            ICollection<T> licenseKeyProducts) {
            // A load counts as volume when the licensee type or any merged product's type is in
            // VOLUME_TYPES.
            bool isVolumeLicense = LicenseKeyTags.VOLUME_TYPES.Contains(licenseKeyLicensee.GetType());
            foreach (var product in licenseKeyProducts) {
                LicenseKeyProduct keyProduct = (LicenseKeyProduct)product;
                isVolumeLicense = LicenseKeyTags.VOLUME_TYPES.Contains(keyProduct.GetProductType()) ||
                                  isVolumeLicense;
            }

            // The counter is only updated for volume licenses, thanks to short-circuit evaluation;
            // false means the counter type or its Update method could not be reached, which fails
            // the load.
            if (isVolumeLicense && UpdateVolumeCounter() == false) {
                throw new LicenseKeyException(
                    "The 'itext7.licensekey.volume' library is required for your license type, " +
                    "but it is missing or outdated. Please add or update this library. " +
                    "If you have any questions, contact our support team: https://vendor.example/support.");
            }
        }

        protected internal override void CheckProductCompatibility(LicenseKeyProduct product,
            LicenseKeyLicensee licensee) {
            // Checked only when both sides name a deployment type; an empty value on either side
            // accepts any.
            if (product.GetDeploymentType().Length > 0 && licensee.GetDeploymentType().Length > 0) {
                if (!product.GetDeploymentType().Equals(licensee.GetDeploymentType())) {
                    throw new LicenseKeyException(
                        "The deployment types must be the same for every add-on and iText core license.");
                }
            }
        }

        /// <summary>
        /// Resolves VolumeCounterLoader in the volume assembly at the LicenseKey assembly's own
        /// version and calls its static Update. A missing type makes GetMethod fail inside the try,
        /// which yields false; a LicenseKeyException thrown inside Update is unwrapped and rethrown
        /// to the caller.
        /// </summary>
        private static bool UpdateVolumeCounter() {
            try {
                MethodInfo methodUpdate = GetClass("iText.License.VolumeCounterLoader",
                    "itext.licensekey.volume",
                    typeof(LicenseKey).GetAssembly().GetName().Version.ToString()).GetMethod("Update");
                try {
                    methodUpdate.Invoke(null, null);
                }
                catch (TargetInvocationException tie) {
                    // Reflection wraps Update's exceptions; only a LicenseKeyException is
                    // unwrapped, while any other inner error rethrows the wrapper, which ends as
                    // false below.
                    var e = tie.InnerException;
                    // Unwrapped the exception will be tracked on the higher level and app will exit gracefully
                    throw (e is LicenseKeyException) ? e : tie;
                }

                return true;
            }
            catch (LicenseKeyException) {
                // Rethrown so license errors from the counter are not turned into false by the
                // catch-all below.
                throw;
            }
            catch {
                // intentionally suppressed, the update of volume counter is allowed to be optional
                return false;
            }
        }

        /// <summary>
        /// Same reflective reset as in the smaller validator, but for the kernel Version type and
        /// KernelVersionAttribute; silent when the type cannot be found.
        /// </summary>
        private static void ResetKernelVersion() {
            Type type = null;
            try {
                var attribute = typeof(LicenseKey).GetAssembly().GetCustomAttribute(typeof(KernelVersionAttribute));
                string keyVersion = null;
                if (attribute is KernelVersionAttribute) {
                    keyVersion = ((KernelVersionAttribute)attribute).KeyVersion;
                }

                type = GetClass("iText.Kernel.Version", "itext.kernel", keyVersion);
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
                        .Error("Unable to reset kernel version in iText 7. The information in it may not " +
                               "represent actual info of load license.");
                }
            }
        }

        /// <summary>
        /// Gets the ContextManager singleton through its public static GetInstance and calls the
        /// non-public RegisterGenericContext with both lists; errors are logged only if the type
        /// itself was found.
        /// </summary>
        private static void RegisterEventContext(ICollection<string> @namespace, ICollection<string> eventId) {
            Type contextManagerType = null;
            try {
                var attribute = typeof(LicenseKey).GetAssembly().GetCustomAttribute(typeof(KernelVersionAttribute));
                string keyVersion = null;
                if (attribute is KernelVersionAttribute) {
                    keyVersion = ((KernelVersionAttribute)attribute).KeyVersion;
                }

                contextManagerType = GetClass("iText.Kernel.Counter.ContextManager", "itext.kernel", keyVersion);

                var contextManager = contextManagerType.GetMethod("GetInstance", BindingFlags.Static |
                                                                                 BindingFlags.Public).Invoke(null, null);

                contextManagerType.GetMethod("RegisterGenericContext", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(contextManager, new object[2] { @namespace, eventId });
            }
            catch (Exception) {
                if (contextManagerType != null) {
                    LogManager.GetLogger(typeof(LicenseKey7Validator))
                        .Error("Unable to register event context. Event counter may throw more events " +
                               "than expected.");
                }
            }
        }

        /// <summary>
        /// Tries the versioned name with a fixed public key token first, then the bare "type,
        /// assembly" form; a FileLoadException from the first try is logged only when both fail,
        /// and null is returned when neither resolves.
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

        private static bool IsCalledFromDito() {
            return false;
        }
    }
}
