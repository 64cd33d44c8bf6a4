/*
 * One candidate value of a feature, with a Weight that must be unique within the feature, optional
 * OS, architecture, version and channel filters, and free-form extra JSON in Additional.
 */
using FeatureConfig.Core.Enums;
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Core.Model
{
    public class Setting
    {
        public object Value { get; set; }

        public int Weight { get; set; }

        public PlatformVersion[] Os { get; set; }

        public ArchitectureType[] Architecture { get; set; }
        public VersionComparator AppVersion { get; set; }
        public ChannelType[] Channel { get; set; }
        public JObject Additional { get; set; }
    }
}
