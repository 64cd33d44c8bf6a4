/*
 * Names operating-system versions, each tagged with the text form that GetEnumValueByDescription
 * matches exactly to pick the value.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums {
    public enum PlatformVersion {
        /// <summary>
        /// As the zero value, NotSupported is what the lookup returns for unknown text such as
        /// "win12" or "Win10".
        /// </summary>
        NotSupported = 0,

        [Description("win7")]
        Windows7 = 1,

        [Description("win8.1")]
        Windows81 = 2,

        [Description("win10")]
        Windows10 = 3,

        [Description("win11")]
        Windows11 = 4,

        /// <summary>
        /// macOS entries continue the numbering after Windows, taking 5 through 18 in version
        /// order.
        /// </summary>
        [Description("macos10.10")]
        MacOs1010 = 5,

        [Description("macos10.11")]
        MacOs1011 = 6,

        [Description("macos10.12")]
        MacOs1012 = 7,

        [Description("macos10.13")]
        MacOs1013 = 8,

        /// <summary>
        /// Text is compared in full, so "macos10.1" matches nothing, not "macos10.14".
        /// </summary>
        [Description("macos10.14")]
        MacOs1014 = 9,

        [Description("macos10.15")]
        MacOs1015 = 10,

        //11
        [Description("macos11.0")]
        MacOs110 = 11,

        [Description("macos11.1")]
        MacOs111 = 12,

        [Description("macos11.2")]
        MacOs112 = 13,

        [Description("macos11.3")]
        MacOs113 = 14,

        [Description("macos11.4")]
        MacOs114 = 15,

        [Description("macos11.5")]
        MacOs115 = 16,

        [Description("macos11.6")]
        MacOs116 = 17,

        //12
        [Description("macos12.0")]
        MacOs120 = 18
    }
}
