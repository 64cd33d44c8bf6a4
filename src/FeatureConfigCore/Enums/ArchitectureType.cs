/*
 * Lists CPU architectures; each Description string is the value's text form.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums {
    public enum ArchitectureType {
        NotSupported = 0,

        [Description("x86")]
        X86 = 1,

        [Description("x64")]
        X64 = 2
    }
}
