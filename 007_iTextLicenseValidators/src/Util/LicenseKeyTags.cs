using System;
using System.Collections.Generic;

namespace iText.License.Util {
    public static class LicenseKeyTags {
        /// <summary>
        /// The licence types (licensetype of a licensee or product) that need the volume counter library.
        /// </summary>
        public static readonly ICollection<String> VOLUME_TYPES = new HashSet<String> { "volume" };
    }
}
