/*
 * Encodes text as UTF-8 with no byte-order mark; null throws ArgumentNullException.
 */
using System;
using System.Text;

namespace iText.License.Util {
    public static class UTF8 {
        public static byte[] GetBytes(String text) {
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
