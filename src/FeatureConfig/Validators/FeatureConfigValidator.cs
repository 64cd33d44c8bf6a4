/*
 * Static entry points that chain the individual validators; the first failure throws and stops the
 * chain. ValidateJsonMainParts works on JSON text: a structural check on the raw token tree, a
 * null check, then value rules, with each stage deserializing the text again. ValidateJsonStrict
 * starts from a file path. It checks that the file exists, parses and has no duplication, then
 * runs the main parts and setting-level rules. FeatureConfigReader.Read uses only the main parts,
 * so setting-level rules apply only through ValidateJsonStrict. Validator instances are static and
 * shared by all calls.
 */
using FeatureConfig.Core.Model.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Linq;

namespace FeatureConfig.Validators
{
    public static class FeatureConfigValidator
    {
        private static readonly JsonValidator _jsonValidator = new();
        private static readonly JsonStructureValidator _jsonStructureValidator = new();
        private static readonly NullValidator _nullValidator = new();
        private static readonly ConfigValuesValidator _configValuesValidator = new();
        private static readonly SettingValidator _settingValidator = new();

        public static void ValidateJsonStrict(string jsonPath)
        {
            JsonIsValid(jsonPath);
            // JsonIsValid runs first, so the file checks happen before this second read of the
            // same file.
            var json = File.ReadAllText(jsonPath);
            ValidateJsonMainParts(json);
            SettingValuesAreValid(json);
        }

        public static void ValidateJsonMainParts(string json)
        {
            // The order matters: the value rules iterate Configs and Settings without guards, and
            // the null stage before them ensures both are present.
            JsonStructureIsValid(json);
            DoesNotContainNulls(json);
            ConfigValuesAreValid(json);
        }

        private static void JsonIsValid(string jsonPath)
        {
            _jsonValidator.FileExist(jsonPath);
            var json = File.ReadAllText(jsonPath);
            _jsonValidator.IsValid(json);
            _jsonValidator.NoDuplication(json);
        }

        private static void JsonStructureIsValid(string json)
        {
            var jRoot = JToken.Parse(json);
            // Positional: the root's first property is taken as the version.
            _jsonStructureValidator.VersionValueIsInt(jRoot.Children<JProperty>().First());
            // Positional: the root's last property must hold the configs array, and each config's
            // last property its settings. A missing property surfaces as a null dereference rather
            // than a validation message.
            var configs = jRoot.Last!.First!.Children().ToArray();
            foreach (var config in configs)
            {
                _jsonStructureValidator.ConfigContainsMandatoryFields(config);
                var settings = config.Last!.First!.Children().ToArray();
                foreach (var setting in settings)
                {
                    _jsonStructureValidator.SettingContainsOnlyOptionalFields(setting);
                    _jsonStructureValidator.SettingContainsMandatoryFields(setting);
                }
            }
        }

        private static void DoesNotContainNulls(string json)
        {
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);
            _nullValidator.NotNull(featureConfigDto);
            _nullValidator.NotNull(featureConfigDto.Configs);
            foreach (var config in featureConfigDto.Configs) _nullValidator.NotNull(config.Settings);
        }
        
        private static void ConfigValuesAreValid(string json)
        {
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);
            _configValuesValidator.ConfigVersionIsSupported(featureConfigDto);
            _configValuesValidator.FeaturesAreProvided(featureConfigDto.Configs);
            _configValuesValidator.FeatureNamesAreUnique(featureConfigDto.Configs);

            foreach (var configDto in featureConfigDto.Configs)
            {
                _configValuesValidator.FeatureNameIsNotEmpty(configDto);
                _configValuesValidator.OnlySupportedTypes(configDto);
                _configValuesValidator.SettingsAreProvided(configDto.Settings);
                foreach (var settingDto in configDto.Settings)
                {
                    _configValuesValidator.SettingValueIsProvided(configDto, settingDto);
                }
            }
        }

        private static void SettingValuesAreValid(string json)
        {
            // Assumes Configs and Settings are non-null, which ValidateJsonMainParts checks
            // beforehand.
            var featureConfigDto = JsonConvert.DeserializeObject<FeatureConfigDto>(json);
            foreach (var configDto in featureConfigDto.Configs)
            {
                // Unique weights matter because FeatureConfig picks settings by descending weight.
                _settingValidator.WeightsAreUnique(configDto);
                foreach (var settingDto in configDto.Settings)
                {
                    _settingValidator.ArchitectureIsValid(settingDto);
                    _settingValidator.ChannelIsValid(settingDto);
                    _settingValidator.OsIsValid(settingDto);
                    _settingValidator.VersionIsValid(settingDto);
                    _settingValidator.ValueMatchesType(configDto, settingDto);
                    _settingValidator.AdditionalParametersAreValid(settingDto);
                }
            }
        }
    }
}
