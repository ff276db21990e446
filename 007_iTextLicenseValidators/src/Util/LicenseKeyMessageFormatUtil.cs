/*
 * Formats with the invariant culture, so 1.5 prints as "1.5" on every machine. A placeholder past
 * the last argument throws FormatException.
 */
using System;
using System.Globalization;

namespace iText.License.Util {
    public static class LicenseKeyMessageFormatUtil {
        public static String Format(String pattern, params Object[] args) {
            return String.Format(CultureInfo.InvariantCulture, pattern, args);
        }
    }
}
