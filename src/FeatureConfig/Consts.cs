/*
 * Shared constants: QA and production download locations for feature config files, the JSON and
 * SHA-1 hash file extensions, and the first Windows 11 build number.
 */
namespace FeatureConfig
{
    public class Consts
    {
        public const string QAFeatureConfigCdnUrl = "https://dummypath.com/apps/tests/windows/FeatureConfig/";
        public const string ProdFeatureConfigCdnUrl = "https://dummypath.com/apps/windows/FeatureConfig/";
        public const string JsonExtension = "json";
        public const string HashExtension = "sha1";
        public const int Windows11ReleaseBuildVersion = 22000;
    }
}
