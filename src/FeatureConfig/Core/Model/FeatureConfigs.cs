/*
 * Validated root of a config document, the object the cache provider holds and returns from
 * GetConfig.
 */
using System.Diagnostics.CodeAnalysis;

namespace FeatureConfig.Core.Model
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class FeatureConfigs
    {
        public int Version { get; set; }
        public Config[] Configs { get; set; }
    }
}
