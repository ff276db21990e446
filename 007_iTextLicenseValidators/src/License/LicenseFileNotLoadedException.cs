namespace iText.License {
    /// <summary>
    /// Thrown when the licence is checked or asked about while no licence file is loaded.
    /// </summary>
    public class LicenseFileNotLoadedException : LicenseKeyException {
        public LicenseFileNotLoadedException() : base("License file was not loaded.") {
        }
    }
}
