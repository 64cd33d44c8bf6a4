/*
 * Unvalidated form of one feature entry as read from JSON; SettingValidator checks its Type and
 * Settings against each other.
 */
using System.Diagnostics.CodeAnalysis;

namespace FeatureConfig.Core.Model.Dto
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class ConfigDto
    {
        public string Feature { get; set; }
        public string Type { get; set; }
        public SettingDto[] Settings { get; set; }
    }
}
