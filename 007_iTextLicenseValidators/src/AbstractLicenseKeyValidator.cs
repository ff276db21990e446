/*
 * Keeps one licensee, its configuration and a per-name map of products with their signatures, and
 * checks them against a certificate worker and expiry dates. LoadLicense parses a license XML root
 * and compares a repeat load against the licensee already held. It then verifies the licensee
 * signature and expiry and merges products; CheckLicense and the info getters read that state
 * later. Subclasses supply extraction, the strings that signatures cover, licensee comparison and
 * the hooks run around loading, so the exact checks vary per subclass. UnloadLicense clears the
 * state, after which the getters throw, except GetLicenseConfiguration, which returns null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using iText.License.Util;

namespace iText.License.Validators {
    /// <summary>
    /// This class is inherits the common methods of handling
    /// the license keys.
    /// </summary>
    public abstract class AbstractLicenseKeyValidator : ILicenseKeyValidator {
        /// <summary>
        /// The first licensee accepted by LoadLicense; later loads keep it and only compare against
        /// it, and null means nothing is loaded.
        /// </summary>
        private LicenseKeyLicensee loadedLicensee;
        /// <summary>
        /// Set by CheckLicense from the licensee expiry date and read by the info getters; reset to
        /// false on unload and on the first load.
        /// </summary>
        private bool loadedLicenseExpired;
        private IDictionary<String, String> loadedLicenseConfiguration;
        /// <summary>
        /// Keyed by product name, so at most one product per name is held: the first one seen, or a
        /// newer version that passed the replacement rules in UpdateProductsOnLoad.
        /// </summary>
        private Dictionary<string, LicenseKeyProduct> licensedProducts = new Dictionary<string, LicenseKeyProduct>();
        /// <summary>
        /// Signature text for each entry in licensedProducts under the same name, kept so the
        /// signature can be rechecked on every CheckLicense and GetProductInfo call.
        /// </summary>
        private Dictionary<string, string> licensedProductsSignatures = new Dictionary<string, string>();
        /// <summary>
        /// Parses expiry values in the yyyy-MM-dd pattern; a value in any other form fails to parse
        /// and is then treated as expired by IsExpirationDatePassed.
        /// </summary>
        protected internal DateWorker dateWorker = new DateWorker("yyyy-MM-dd");
        private CertificateWorker certificateWorker;

        /// <summary>
        /// Creates a validator instance.
        /// </summary>
        /// <param name="certificateWorker">the certificate worker provider</param>
        public AbstractLicenseKeyValidator(CertificateWorker certificateWorker) {
            // Leaves the licensee and configuration null, so every check before the first
            // LoadLicense behaves as not loaded.
            this.certificateWorker = certificateWorker;
            this.loadedLicensee = null;
            this.loadedLicenseConfiguration = null;
        }

        /// <exception cref="LicenseKeyException"/>
        public virtual void LoadLicense(XmlElement licenseKeyRoot) {
            // Runs the subclass reset hook first, before any parsing, so it runs even when the
            // load then fails.
            BeforeValidLicenseLoaded();
            XmlNodeList licenseeList = licenseKeyRoot.GetElementsByTagName("licensee");
            // Exactly one licensee element must exist anywhere under the root; zero or several are
            // rejected.
            if (licenseeList == null || licenseeList.Count != 1) {
                throw new LicenseKeyException("Licensee element was not found.");
            }
            XmlElement newLicensee = (XmlElement)licenseeList.Item(0);
            // The licensee signature is read here but verified only after the comparison with the
            // held licensee below.
            String newLicenseSignature = InfoExtraction.GetLicenseElementTagValue(newLicensee, "signature", true);
            LicenseKeyLicensee licenseeToLoad = ExtractLicensee(newLicensee);
            IDictionary<String, String> licenseConfiguration = ExtractLicenseConfiguration(licenseKeyRoot);
            // Stores the configuration read-only, or an empty map when the subclass returns null.
            this.loadedLicenseConfiguration = licenseConfiguration == null
                ? CollectionUtil.EmptyMap<string, string>()
                : CollectionUtil.UnmodifiableMap(licenseConfiguration);

            // On a repeat load the new licensee must match the held one in the fields the subclass
            // compares, before any signature is verified.
            if (this.loadedLicensee != null) {
                CompareLicenseeInfo(licenseeToLoad, this.loadedLicensee);
            }

            // Expiry is computed before the signature check but acted on only after it, so a file
            // with a bad signature reports corruption rather than expiry.
            bool shouldLicenseBeOverwritten = IsExpirationDatePassed(licenseeToLoad.GetExpireDate());
            String licenseeSignatureString = FormLicenseeSignatureString(licenseeToLoad);
            CheckSignature(licenseeSignatureString, newLicenseSignature);
            if (shouldLicenseBeOverwritten) {
                throw new LicenseKeyException("License being loaded is expired");
            }
            // Only the first accepted licensee is stored; on a repeat load the held one stays, and
            // the new file's products are checked against it.
            if (this.loadedLicensee == null) {
                this.loadedLicensee = licenseeToLoad;
                this.loadedLicenseExpired = false;
            }

            // Collects product elements anywhere under the root, not only under the licensee
            // element.
            XmlNodeList productsToExtract = licenseKeyRoot.GetElementsByTagName("product");
            UpdateProductsOnLoad(productsToExtract, this.loadedLicensee);

            // The hook receives the held licensee and every product merged so far, not just those
            // from this file.
            AfterValidLicenseLoaded(loadedLicensee, licensedProducts.Values);
        }

        /// <exception cref="LicenseKeyException"/>
        public virtual void CheckLicense(LicenseKeyProduct product) {
            // Without a loaded licensee nothing can be checked, whatever product is passed.
            if (this.loadedLicensee == null) {
                throw new LicenseFileNotLoadedException();
            }
            // Refreshes the expiry flag on each call; with a null product this licensee expiry is
            // the whole check.
            this.loadedLicenseExpired = IsExpirationDatePassed(this.loadedLicensee.GetExpireDate());
            if (product == null && this.loadedLicenseExpired) {
                throw new LicenseKeyException("Loaded License has expired.");
            }
            if (product != null) {
                // A trial licensee skips every product check, including the product's own expiry
                // date.
                if (IsTrial() == true) {
                    return;
                }
                // Products are looked up by name only; version and platform are compared next.
                LicenseKeyProduct loadedProduct = licensedProducts.Get(product.GetProductName());
                if (loadedProduct == null) {
                    throw new LicenseKeyException(
                        LicenseKeyMessageFormatUtil.Format(
                            "No license loaded for product {0}. Please use LicenseKey.loadLicense(...) to load one.",
                            product.GetProductName()));
                }
                CompareProductContents(loadedProduct, product);

                // Compatibility, signature and expiry are checked again on every call, since a
                // first-seen product is stored by UpdateProductsOnLoad without verification.
                CheckProductCompatibility(loadedProduct, loadedLicensee);
                String productSignatureString = FormProductSignature(loadedProduct, this.loadedLicensee);
                CheckSignature(productSignatureString, licensedProductsSignatures.Get(loadedProduct.GetProductName()));
                if (IsExpirationDatePassed(loadedProduct.GetExpireDate())) {
                    throw new LicenseKeyException("License for product has expired. Product: " + loadedProduct.GetProductName());
                }
            }
        }

        /// <summary>
        /// Clears the same state the constructor leaves empty, then runs the reset hook as
        /// LoadLicense does at its start.
        /// </summary>
        public virtual void UnloadLicense() {
            this.loadedLicenseExpired = false;
            this.loadedLicensee = null;
            this.loadedLicenseConfiguration = null;
            this.licensedProducts.Clear();
            this.licensedProductsSignatures.Clear();
            BeforeValidLicenseLoaded();
        }

        /// <summary>
        /// Always passes validLicenseeWasLoaded as true when a licensee is held; the subclass
        /// decides the layout of the returned array.
        /// </summary>
        public virtual String[] GetLicenseeInfo() {
            if (this.loadedLicensee != null) {
                return GetLicenseeInfo(this.loadedLicensee, true, this.loadedLicenseExpired);
            }
            throw this.loadedLicenseExpired
                ? new LicenseKeyException("Loaded License has expired.")
                : new LicenseFileNotLoadedException();
        }

        /// <summary>
        /// Returns null before the first load and after an unload, whereas the other getters throw
        /// in that state.
        /// </summary>
        public virtual IDictionary<String, String> GetLicenseConfiguration() {
            return this.loadedLicenseConfiguration;
        }

        public virtual String[] GetProducts() {
            if (this.loadedLicensee != null) {
                return ((ICollection<string>)licensedProducts.Keys).ToArray(new String[0]);
            }
            throw this.loadedLicenseExpired
                ? new LicenseKeyException("Loaded License has expired.")
                : new LicenseFileNotLoadedException();
        }

        public virtual String[] GetProductInfo(String product) {
            if (this.loadedLicensee != null) {
                LicenseKeyProduct loadedProduct = licensedProducts.Get(product);
                String productSignature = licensedProductsSignatures.Get(product);
                // A product counts as loaded only when both its entry and its signature are
                // stored.
                if (productSignature != null && loadedProduct != null) {
                    // Runs the full compatibility, signature and expiry check without throwing;
                    // the licensee expiry flag is the one last set by CheckLicense.
                    if (IsProductValid(loadedProduct, this.loadedLicensee, productSignature) &&
                        !this.loadedLicenseExpired) {
                        return GetProductInfo(loadedProduct);
                    }
                    throw new LicenseKeyException(this.loadedLicenseExpired
                        ? "Loaded License has expired."
                        : "License for product has expired.");
                }
                throw new LicenseKeyException(this.loadedLicenseExpired
                    ? "Loaded License has expired."
                    : LicenseKeyMessageFormatUtil.Format(
                        "No license loaded for product {0}. Please use LicenseKey.loadLicense(...) to load one.",
                        product));
            }
            throw this.loadedLicenseExpired
                ? new LicenseKeyException("Loaded License has expired.")
                : new LicenseFileNotLoadedException();
        }

        /// <summary>
        /// Compares with string equality, so expectedString must not be null; any difference fails
        /// the whole load.
        /// </summary>
        protected internal virtual void CompareLicenseInfoEntry(String expectedString, String loadedString) {
            if (!expectedString.Equals(loadedString)) {
                throw new LicenseKeyException(
                    "The license info of already loaded license doesn't match the new one.");
            }
        }

        /// <summary>
        /// Maps any exception from verification to "Signature was corrupted" and a false result to
        /// "License file was corrupted", so callers only see LicenseKeyException.
        /// </summary>
        private void CheckSignature(String signatureString, String licenseeSignature) {
            bool verificationResult = false;
            try {
                verificationResult = certificateWorker.Verify(signatureString, licenseeSignature);
            }
            catch (Exception) {
                throw new LicenseKeyException("Signature was corrupted.");
            }
            if (!verificationResult) {
                throw new LicenseKeyException("License file was corrupted.");
            }
        }

        /// <summary>
        /// Only the major version is compared, and only upward: a license with major 7 accepts a
        /// requested 7 or 6 but rejects 8; minor versions are not checked here.
        /// </summary>
        private void CheckProductVersions(LicenseKeyProduct loadedProduct, LicenseKeyProduct productToCheck) {
            int licenseMajor = loadedProduct.GetMajorVersion();
            if (productToCheck.GetMajorVersion() > licenseMajor) {
                throw new LicenseKeyException(
                    "Product requires different version than contained in license file. " + "Present major version: "
                    + productToCheck.GetMajor() + ", license major version: " + loadedProduct.GetMajor());
            }
        }

        private void CompareProductContents(LicenseKeyProduct loadedProduct, LicenseKeyProduct productToCheck) {
            CheckProductVersions(loadedProduct, productToCheck);
            // A license platform of "any" matches every product; otherwise the requested platform
            // must equal the licensed one exactly.
            if (!"any".Equals(loadedProduct.GetPlatform())
                && !productToCheck.GetPlatform().Equals(loadedProduct.GetPlatform())) {
                throw new LicenseKeyException("Product requires different platform than contained in license file.");
            }
        }

        /// <summary>
        /// A licensee whose key is null or only whitespace counts as a trial.
        /// </summary>
        private bool IsTrial() {
            return (this.loadedLicensee != null && (this.loadedLicensee.GetKey() == null ||
                                                    this.loadedLicensee.GetKey().Trim().Length == 0));
        }

        private bool IsExpirationDatePassed(String expireDateStr) {
            try {
                // Runs the parsed date through DateWorker.AddBufferDay before asking
                // DateUtil.IsInPast; a null, malformed or unparsable date ends in the catch and
                // counts as expired.
                return DateUtil.IsInPast(DateWorker.AddBufferDay(dateWorker.Parse(expireDateStr)));
            }
            catch (Exception) {
                return true;
            }
        }

        // Separate methods for string formation and signature checking are needed because during second
        // and further license loading we should first load entire string for comparison with loaded license.
        // Only after we could check if the license is valid, otherwise any license with different name could
        // simply be added.
        private bool IsProductValid(LicenseKeyProduct product, LicenseKeyLicensee licensee, String signature) {
            // Folds every failure into false, so an invalid newer product is skipped during
            // merging instead of aborting the load.
            try {
                CheckProductCompatibility(product, licensee);
                String productSignatureString = FormProductSignature(product, licensee);
                CheckSignature(productSignatureString, signature);
                return !IsExpirationDatePassed(product.GetExpireDate());
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Merges each product element into the two maps: an unseen name is stored as is, and a
        /// seen name is replaced only by a strictly newer version that passes IsProductValid. For
        /// example with 7.1 held, an incoming 7.2 or 8.0 replaces it if valid, while 7.1, 7.0 or
        /// 6.5 is ignored.
        /// </summary>
        private void UpdateProductsOnLoad(XmlNodeList licenseToLoadProductList, LicenseKeyLicensee licenseKeyLicensee) {
            for (int productElementCounter = 0;
                 productElementCounter < licenseToLoadProductList.Count;
                 productElementCounter++) {
                XmlElement productElement = (XmlElement)licenseToLoadProductList.Item(productElementCounter);
                LicenseKeyProduct licenseKeyProduct = ExtractProduct(productElement);
                LicenseKeyProduct availableProduct = licensedProducts.Get(licenseKeyProduct.GetProductName());
                String productSignature =
                    InfoExtraction.GetProductElementTagValue(productElement, "signature", true);
                // Not verified at this point; CheckLicense and GetProductInfo check this product's
                // signature later.
                if (availableProduct == null) {
                    //First occurrence of the product
                    licensedProducts.Put(licenseKeyProduct.GetProductName(), licenseKeyProduct);
                    licensedProductsSignatures.Put(licenseKeyProduct.GetProductName(), productSignature);
                }
                else {
                    int licenseMajor = licenseKeyProduct.GetMajorVersion();
                    int availableMajor = availableProduct.GetMajorVersion();
                    if (licenseMajor > availableMajor) {
                        //Higher major version - replacing
                        if (IsProductValid(licenseKeyProduct, licenseKeyLicensee, productSignature)) {
                            licensedProducts.Put(licenseKeyProduct.GetProductName(), licenseKeyProduct);
                            licensedProductsSignatures.Put(licenseKeyProduct.GetProductName(), productSignature);
                        }
                    }
                    else if (licenseMajor == availableMajor) {
                        //Equal major version - will check minor
                        int licenseMinor = licenseKeyProduct.GetMinorVersion();
                        int availableMinor = availableProduct.GetMinorVersion();
                        if (licenseMinor > availableMinor) {
                            //Higher minor version - replacing
                            if (IsProductValid(licenseKeyProduct, licenseKeyLicensee, productSignature)) {
                                licensedProducts.Put(licenseKeyProduct.GetProductName(), licenseKeyProduct);
                                licensedProductsSignatures.Put(licenseKeyProduct.GetProductName(), productSignature);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a product from the element's attributes; only name and major are read with the
        /// extra true argument.
        /// </summary>
        private static LicenseKeyProduct ExtractProduct(XmlElement newProduct) {
            String name = InfoExtraction.GetProductAttribute(newProduct, "name", true);
            String major = InfoExtraction.GetProductAttribute(newProduct, "major", true);
            String minor = InfoExtraction.GetProductAttribute(newProduct, "minor");
            String expireDate = InfoExtraction.GetProductAttribute(newProduct, "expire");
            String platform = InfoExtraction.GetProductAttribute(newProduct, "platform");
            String productType = InfoExtraction.GetProductAttribute(newProduct, "licensetype");
            String deploymentType = InfoExtraction.GetLicenseAttribute(newProduct, "deploymenttype");

            return new LicenseKeyProduct(name, major, minor, productType, deploymentType, expireDate, platform);
        }


        protected internal abstract String[] GetLicenseeInfo(LicenseKeyLicensee loadedLicensee,
            bool validLicenseeWasLoaded,
            bool loadedLicenseExpired);

        protected internal abstract void CompareLicenseeInfo(LicenseKeyLicensee loadingLicensee,
            LicenseKeyLicensee loadedLicensee);

        protected internal abstract String[] GetProductInfo(LicenseKeyProduct loadedProduct);
        protected internal abstract LicenseKeyLicensee ExtractLicensee(XmlElement licenseElement);

        protected internal abstract IDictionary<String, String> ExtractLicenseConfiguration(
            XmlElement licenseElement);

        /// <summary>
        /// The result must be the same string the signature was made over; any change to field
        /// order or content makes existing signatures fail in CheckSignature.
        /// </summary>
        protected internal abstract String FormLicenseeSignatureString(LicenseKeyLicensee licensee);

        protected internal abstract String FormProductSignature(LicenseKeyProduct product, LicenseKeyLicensee licensee);
        /// <summary>
        /// Called at the start of every LoadLicense and at the end of UnloadLicense.
        /// </summary>
        protected internal abstract void BeforeValidLicenseLoaded();

        /// <summary>
        /// Called only after the licensee checks pass and products are merged; an exception here
        /// makes LoadLicense throw.
        /// </summary>
        protected internal abstract void AfterValidLicenseLoaded<T>(LicenseKeyLicensee licenseKeyLicensee,
            ICollection<T> licenseKeyProducts) where T : LicenseKeyProduct;

        protected internal abstract void CheckProductCompatibility(LicenseKeyProduct product,
            LicenseKeyLicensee licensee);
    }
}
