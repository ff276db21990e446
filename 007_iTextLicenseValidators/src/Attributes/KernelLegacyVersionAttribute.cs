using System;

namespace Versions.Attributes {
    /// <summary>
    /// Names, on an assembly, the assembly version of the version-5 library whose licence state the validators reset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class KernelLegacyVersionAttribute : Attribute {
        public KernelLegacyVersionAttribute(String keyVersion) {
            KeyVersion = keyVersion;
        }

        public String KeyVersion { get; private set; }
    }
}
