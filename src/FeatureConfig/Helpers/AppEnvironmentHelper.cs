/*
 * Builds an AppEnvironment from the detected OS bitness and Windows version, plus the caller's
 * channel string and an app version padded to four parts.
 */
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Model;
using System;

namespace FeatureConfig.Helpers
{
    public static class AppEnvironmentHelper
    {
        /// <summary>
        /// Throws if appVersion is null, because FillBuildAndRevision reads its parts.
        /// </summary>
        public static AppEnvironment CreateAppEnvironment(string channel, Version appVersion)
        {
            return new AppEnvironment
            {
                Architecture = GetArchitectureType(),
                PlatformVersion = GetPlatformVersion(),
                Channel = channel.GetEnumValueByDescription<ChannelType>(),
                AppVersion = appVersion.FillBuildAndRevision()
            };
        }

        internal static ArchitectureType GetArchitectureType()
        {
            // Reports the bitness of the OS, not of the process, so a 32-bit process on 64-bit
            // Windows still gives X64.
            return Environment.Is64BitOperatingSystem ? ArchitectureType.X64 : ArchitectureType.X86;
        }

        internal static PlatformVersion GetPlatformVersion()
        {
            var version = Environment.OSVersion.Version;
            // Windows 10 and 11 both report 10.0, so the build number tells them apart; builds at
            // or above Consts.Windows11ReleaseBuildVersion count as Windows 11.
            if (version.Major == 10 && version.Minor == 0)
            {
                return version.Build >= Consts.Windows11ReleaseBuildVersion ? PlatformVersion.Windows11 : PlatformVersion.Windows10;
            }
            else if (version.Major == 6)
            {
                // Only 6.1 and 6.3 are recognised here; 6.0, 6.2 and any other version fall
                // through to NotSupported.
                switch (version.Minor)
                {
                    case 1:
                        return PlatformVersion.Windows7;
                    case 3:
                        return PlatformVersion.Windows81;
                }
            }

            return PlatformVersion.NotSupported;
        }
    }
}
