/*
 * Describes the running app's OS architecture, Windows version, distribution channel and app
 * version; AppEnvironmentHelper.CreateAppEnvironment fills it.
 */
using FeatureConfig.Core.Enums;
using System;

namespace FeatureConfig.Core.Model
{
    public class AppEnvironment
    {
        public ArchitectureType Architecture { get; set; }
        public PlatformVersion PlatformVersion { get; set; }
        public ChannelType Channel { get; set; }
        public Version AppVersion { get; set; }
    }
}
