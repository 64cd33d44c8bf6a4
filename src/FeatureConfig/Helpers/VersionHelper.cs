using System;

namespace FeatureConfig.Helpers
{
    public static class VersionHelper
    {
        public static Version ToVersion(this string versionDto)
        {
            var version = Version.Parse(versionDto);
            return FillBuildAndRevision(version);
        }

        public static Version FillBuildAndRevision(this Version version)
        {
            // Unset parts are -1, and Math.Max turns them into 0, so 3.1 becomes 3.1.0.0.
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }
}
