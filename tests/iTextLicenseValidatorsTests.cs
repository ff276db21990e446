/*
 * Tests the iText license key validators by passing hand-built license XML to LoadLicense and
 * checking the exact error each refusal gives. Licensee builds one licensee element whose
 * signature, email and expire parts can be swapped out. Root wraps that text in a license element.
 * LoadError asserts that loading throws and returns the message. The tests pin the order of the
 * field checks. They also show that a refused load still leaves the version 7 validator's
 * configuration readable, and that a validator with nothing loaded throws the not-loaded exception
 * on every query.
 */
using System.Collections.Generic;
using System.Xml;
using iText.License;
using iText.License.Util;
using iText.License.Validators;
using Xunit;

namespace Tests;

// The licensor's certificate is not in the repository, so every load here is refused; these tests pin how.
public class iTextLicenseValidatorsTests {
    /// <summary>
    /// These fields are always present, while email and expire are kept separate so a case can
    /// leave either one out.
    /// </summary>
    const string Name = "<name>Ann</name><company>Acme</company><key>k1</key>";
    const string Email = "<email>ann@example.com</email>";
    const string Expire = " expire=\"2999-01-01\"";

    /// <summary>
    /// The default "AAAA" is valid base64, so decoding succeeds and the refusal comes from
    /// signature verification.
    /// </summary>
    static string Licensee(string signature = "AAAA", string email = Email, string expire = Expire) {
        return "<licensee" + expire + ">" + Name + email + "<signature>" + signature + "</signature></licensee>";
    }

    static XmlElement Root(string inner) {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<license>" + inner + "</license>");
        return doc.DocumentElement;
    }

    static string LoadError(ILicenseKeyValidator validator, string inner) {
        // ThrowsAny also accepts subclasses of LicenseKeyException.
        return Assert.ThrowsAny<LicenseKeyException>(() => validator.LoadLicense(Root(inner))).Message;
    }

    static LicenseKey7Validator New7() {
        return new LicenseKey7Validator(new CertificateWorker());
    }

    [Theory]
    [InlineData("", "Licensee element was not found.")]
    [InlineData("<licensee/><licensee/>", "Licensee element was not found.")]
    [InlineData("<licensee>" + Name + Email + "<signature>AAAA</signature></licensee>", "License attribute expire was not found.")]
    [InlineData("<licensee" + Expire + ">" + Name + "<signature>AAAA</signature></licensee>", "License element email was not found.")]
    public void Load_RefusesFileWithoutOneLicenseeOrARequiredField(string inner, string message) {
        Assert.Equal(message, LoadError(New7(), inner));
    }

    [Theory]
    [InlineData("not*base64", "Signature was corrupted.")]
    [InlineData("AAAA", "License file was corrupted.")]
    public void Load_NoSignatureVerifies(string signature, string message) {
        Assert.Equal(message, LoadError(New7(), Licensee(signature)));
    }

    [Fact]
    public void Load_Refused_KeepsThe7FilesConfiguration_5HasNone() {
        string file = Licensee() + "<configuration mode=\"a\"><limit>5</limit></configuration>";
        LicenseKey7Validator v7 = New7();
        LicenseKey5Validator v5 = new LicenseKey5Validator(new CertificateWorker());
        LoadError(v7, file);
        LoadError(v5, file);
        // Both the configuration's attribute and its child element end up as entries in one flat
        // dictionary.
        Assert.Equal(new Dictionary<string, string> { { "mode", "a" }, { "limit", "5" } }, v7.GetLicenseConfiguration());
        Assert.Empty(v5.GetLicenseConfiguration());
    }

    [Fact]
    public void NothingLoaded_QueriesThrowNotLoaded_UnloadIsQuiet() {
        foreach (ILicenseKeyValidator v in new ILicenseKeyValidator[] { New7(), new NoOpValidator() }) {
            // Unloading when nothing is loaded must not throw.
            v.UnloadLicense();
            Assert.Throws<LicenseFileNotLoadedException>(() => v.CheckLicense(null));
            Assert.Throws<LicenseFileNotLoadedException>(() => v.GetLicenseeInfo());
            Assert.Throws<LicenseFileNotLoadedException>(() => v.GetProducts());
            Assert.Throws<LicenseFileNotLoadedException>(() => v.GetProductInfo("pdfHtml"));
        }
        NoOpValidator noOp = new NoOpValidator();
        // NoOpValidator refuses even a complete licensee with the not-loaded exception rather than
        // a key error.
        Assert.Throws<LicenseFileNotLoadedException>(() => noOp.LoadLicense(Root(Licensee())));
        Assert.Throws<LicenseFileNotLoadedException>(() => noOp.GetLicenseConfiguration());
    }
}
