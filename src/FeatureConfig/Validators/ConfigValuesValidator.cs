/*
 * Semantic checks on deserialized DTOs. Each check throws FeatureConfigException on the first
 * violation and returns normally otherwise. FeatureConfigValidator runs them in order: the
 * version, presence of configs and unique names, then per config its name, type and settings, and
 * per setting its value. Only version 1 and the value types int, string and bool pass. These
 * checks dereference arrays without null guards, so the null stage must run before them.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using System.Linq;

namespace FeatureConfig.Validators
{
    public class ConfigValuesValidator
    {
        private readonly string[] _supportedTypes = {"int", "string", "bool"};
        private readonly int[] _supportedVersions = {1};

        public void ConfigVersionIsSupported(FeatureConfigDto featureConfigDto)
        {
            if (!_supportedVersions.Contains(featureConfigDto.Version))
                throw new FeatureConfigException($"Config version [{featureConfigDto.Version}] is not supported");
        }

        public void FeatureNamesAreUnique(ConfigDto[] configs)
        {
            // Names are trimmed before grouping, so "A" and "A " count as duplicates. Comparison
            // is case-sensitive, and every duplicated name is reported together.
            var notUnique = configs.Select(l => l.Feature.Trim()).ToArray()
                .GroupBy(l => l).Where(l => l.Count() > 1)
                .Select(l => l.Key).ToArray();
            if (notUnique.Length != 0) throw new FeatureConfigException("Feature config names are duplicated: [" + string.Join(",", notUnique) + "]");
        }
        
        public void FeaturesAreProvided(ConfigDto[] configs)
        {
            if (!configs.Any()) throw new FeatureConfigException("Feature configs not provided");
        }

        public void FeatureNameIsNotEmpty(ConfigDto configDto)
        {
            if (string.IsNullOrEmpty(configDto.Feature)) throw new FeatureConfigException("Features name is null or empty");
        }

        public void OnlySupportedTypes(ConfigDto configsDto)
        {
            // Exact, case-sensitive match, so "Int" is rejected.
            if (!_supportedTypes.Contains(configsDto.Type)) throw new FeatureConfigException("Feature config's value type not supported");
        }

        public void SettingsAreProvided(SettingDto[] settings)
        {
            if (!settings.Any()) throw new FeatureConfigException("Settings are not provided");
        }

        public void SettingValueIsProvided(ConfigDto configDto, SettingDto settingDto)
        {
            switch (configDto.Type)
            {
                case "int":
                    {
                        // Newtonsoft.Json stores JSON integers in an object as long, so valueLong
                        // normally carries the number. A fractional number matches neither type
                        // and is rejected.
                        var valueLong = settingDto.Value as long?;
                        var valueInt = settingDto.Value as int?;
                        if (valueLong == null && valueInt == null)
                        {
                            throw new FeatureConfigException(
                                $"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                        }

                        // Example: 3000000000 parses as a long above int.MaxValue and is rejected.
                        if (valueLong is > int.MaxValue or < int.MinValue)
                        {
                            throw new FeatureConfigException(
                                $"[{configDto.Feature}] features value of type [{configDto.Type}] is does not fit into known type's size [{settingDto.Value}]");
                        }

                        return;
                    }
                case "bool":
                {
                    // Only JSON true or false passes; the string "true" is rejected.
                    var value = settingDto.Value as bool?;
                    if (value == null)
                    {
                        throw new FeatureConfigException(
                            $"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                    }

                    return;
                }
                case "string":
                {
                    var value = settingDto.Value as string;
                    // Whitespace-only strings are rejected, and so are non-string values, because
                    // as yields null for them.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        throw new FeatureConfigException(
                            $"[{configDto.Feature}] features value of type [{configDto.Type}] is empty or miss-matches the object [{settingDto.Value}]");
                    }

                    return;
                }
                default:
                    // Reachable only if OnlySupportedTypes was not run first.
                    throw new FeatureConfigException("Value type (" + configDto.Type + ") is unknown");
            }
        }
    }
}
