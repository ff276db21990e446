/*
 * Compares ticks with local DateTime.Now and ignores Kind; a date equal to now is not past.
 */
using System;

namespace iText.License.Util {
    public static class DateUtil {
        public static bool IsInPast(DateTime date) {
            return date < DateTime.Now;
        }
    }
}
