using System;

namespace Versions.Attributes {
    /// <summary>
    /// Names, on an assembly, the assembly version of the kernel whose licence state the validators reset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class KernelVersionAttribute : Attribute {
        public KernelVersionAttribute(String keyVersion) {
            KeyVersion = keyVersion;
        }

        public String KeyVersion { get; private set; }
    }
}
