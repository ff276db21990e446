using System;
using System.Globalization;

namespace iText.License.Util {
    /// <summary>
    /// Parses licence dates strictly to one pattern.
    /// </summary>
    public class DateWorker {
        private String pattern;

        public DateWorker(String pattern) {
            this.pattern = pattern;
        }

        /// <exception cref="FormatException">the text does not follow the pattern</exception>
        /// <exception cref="ArgumentNullException">there is no text</exception>
        public DateTime Parse(String date) {
            return DateTime.ParseExact(date, pattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds the one buffer day, so a licence stays valid through its expiry date.
        /// </summary>
        public static DateTime AddBufferDay(DateTime date) {
            return date.AddDays(1);
        }
    }
}
