/*
 * Cache options; RefreshTimeSpan is how old the last remote check must be before GetConfig starts
 * another.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace FeatureConfig.Core.Model
{
    [SuppressMessage("ReSharper", "UnusedAutoPropertyAccessor.Global")]
    public class ConfigSettings
    {
        public TimeSpan RefreshTimeSpan { get; set; }
    }
}
