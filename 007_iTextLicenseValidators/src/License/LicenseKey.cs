namespace iText.License {
    /// <summary>
    /// The licence-key entry point. The validators use it only to find this assembly, its version and its
    /// kernel version attributes.
    /// </summary>
    public static class LicenseKey {
    }
}
