/*
 * Names release channels, each tagged with the lowercase text that GetEnumValueByDescription
 * matches to find it.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums {
    public enum ChannelType {
        /// <summary>
        /// Zero is default(T), so a lookup such as "channel-2", which matches no description,
        /// yields NotSupported.
        /// </summary>
        NotSupported = 0,

        [Description("default")]
        Default = 1,

        [Description("channel-1")]
        Channel1 = 2,

        [Description("channel-4")]
        Channel4 = 3,

        [Description("channel-5")]
        Channel5 = 4,

        /// <summary>
        /// Numeric values are ordinals, not channel numbers: "channel-10" resolves to 5.
        /// </summary>
        [Description("channel-10")]
        Channel10 = 5,

        [Description("channel-23")]
        Channel23 = 6,

        [Description("channel-25")]
        Channel25 = 7,

        [Description("channel-33")]
        Channel33 = 8,

        [Description("channel-50")]
        Channel50 = 9,

        [Description("channel-beta")]
        ChannelBeta = 10,
    }
}
