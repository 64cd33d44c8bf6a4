/*
 * Unvalidated root of a config document: an integer version and the feature entries.
 */
using System.Diagnostics.CodeAnalysis;

namespace FeatureConfig.Core.Model.Dto
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class FeatureConfigDto
    {
        public int Version { get; set; }
        public ConfigDto[] Configs { get; set; }
    }
}
