/*
 * Checks the property names of JSON objects in a feature config. Each config entry and each
 * setting must carry its required fields, settings may carry only known extra fields, and the
 * version must be a JSON integer. Every check throws FeatureConfigException on failure.
 */
using FeatureConfig.Core.Exceptions;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace FeatureConfig.Validators
{
    public class JsonStructureValidator
    {
        private readonly string[] _mandatoryConfigFields = { "Feature", "Type", "Settings" };

        private readonly string[] _mandatorySettingFields = { "Value", "Weight" };
        private readonly string[] _optionalSettingsFields = { "Os", "Architecture", "AppVersion", "Channel", "Additional" };

        public void ConfigContainsMandatoryFields(JToken jToken)
        {
            // Order counts: the properties must be exactly Feature, Type, Settings in that order,
            // so a missing, extra or reordered field throws.
            var fields = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            if (!fields?.SequenceEqual(_mandatoryConfigFields) ?? true)
            {
                throw new FeatureConfigException("Config does not have one or more mandatory fields");
            }
        }

        public void SettingContainsMandatoryFields(JToken jToken)
        {
            var fields = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            // Intersect keeps the object's order, so Value must come before Weight: {Weight,
            // Value} gives [Weight, Value] and fails; extra fields are allowed here.
            if (!fields?.Intersect(_mandatorySettingFields).SequenceEqual(_mandatorySettingFields) ?? true)
            {
                throw new FeatureConfigException("Settings does not have one or more mandatory fields");
            }
        }

        public void SettingContainsOnlyOptionalFields(JToken jToken)
        {
            var fields = jToken.Children<JProperty>().Select(l => l.Name).ToArray();

            // Any name left after removing the mandatory and optional names is unsupported; names
            // compare case-sensitively, so 'os' fails.
            if ((fields?.Except(_mandatorySettingFields)?.Except(_optionalSettingsFields)).Any())
            {
                throw new FeatureConfigException("Settings contains unsupported fields");
            }
        }

        public void VersionValueIsInt(JProperty jProperty)
        {
            if (jProperty.Value.Type != JTokenType.Integer)
            {
                throw new FeatureConfigException("Version value is not integer");
            }
        }
    }
}
