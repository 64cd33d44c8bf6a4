/*
 * Turns feature config JSON text into the FeatureConfigs model. Read first runs the main
 * validation stages, which throw on invalid input, then deserializes into DTOs with
 * Newtonsoft.Json and maps them. Comma-separated OS, architecture and channel strings become enum
 * arrays with NotSupported entries removed. The app version string becomes a VersionComparator.
 * Mapping uses lazy iterators that are materialized with ToArray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Model.Dto;
using FeatureConfig.Helpers;
using FeatureConfig.Validators;
using Newtonsoft.Json;

namespace FeatureConfig
{
    internal static class FeatureConfigReader
    {
        public static FeatureConfigs Read(string featureConfigJson)
        {
            // Validation deserializes on its own, so the text is parsed again on the next line.
            FeatureConfigValidator.ValidateJsonMainParts(featureConfigJson);
            var featureConfig = JsonConvert.DeserializeObject<FeatureConfigDto>(featureConfigJson);
            return GetConfig(featureConfig);
        }

        internal static FeatureConfigs GetConfig(FeatureConfigDto featureConfigDto) => new()
        {
            Version = featureConfigDto.Version,
            Configs = MapConfigs(featureConfigDto.Configs).ToArray()
        };

        internal static IEnumerable<Config> MapConfigs(ConfigDto[] configsDto)
        {
            foreach (var config in configsDto)
            {
                Config mapped = new Config
                {
                    Feature = config.Feature,
                    Type = config.Type,
                    Settings = MapSettings(config.Settings).ToArray(),
                };

                yield return mapped;
            }
        }

        internal static IEnumerable<Setting> MapSettings(SettingDto[] settingsDto)
        {
            foreach (var settingDto in settingsDto)
            {
                var mapped = new Setting
                {
                    Value = settingDto.Value,
                    Weight = settingDto.Weight,
                    Os = Map<PlatformVersion>(settingDto.Os).Where(l => l != PlatformVersion.NotSupported).ToArray(),
                    Architecture = Map<ArchitectureType>(settingDto.Architecture).Where(l => l != ArchitectureType.NotSupported).ToArray(),
                    Channel = Map<ChannelType>(settingDto.Channel).Where(l => l != ChannelType.NotSupported).ToArray(),
                    AppVersion = MapAppVersion(settingDto.AppVersion),
                    Additional = settingDto.Additional
                };

                yield return mapped;
            }
        }

        internal static IEnumerable<T> Map<T>(string? itemDto)
        {
            // Null or empty input gives an empty sequence, meaning unrestricted.
            if (string.IsNullOrEmpty(itemDto)) yield break;

            // Example: "x64, arm64" becomes ["x64", "arm64"] before enum lookup.
            var itemsDto = itemDto.Split(',').Select(l => l.Trim()).ToArray();
            var items = itemsDto.Select(str => str.GetEnumValueByDescription<T>()).ToArray();
            foreach (var item in items)
            {
                if (item != null) yield return item;
            }
        }

        internal static VersionComparator MapAppVersion(string? appVersionDto)
        {
            if (string.IsNullOrEmpty(appVersionDto)) return VersionComparator.NotRequired();

            var comparator = Comparator.Equal;
            var version = "";
            // Captured delimiters are kept in the result: ">=1.2.0" splits into ["", ">=",
            // "1.2.0"] and "1.2.0" into ["1.2.0"]. ">=" and "<=" are listed before ">" and "<" so
            // they are not split into single characters.
            var splitted = System.Text.RegularExpressions.Regex.Split(appVersionDto, @"(>=)|(<=)|(>)|(<)");
            // A bare version keeps the Equal comparator.
            if (splitted.Length == 1) version = splitted[0];
            // Only text before the operator is ignored; "1.0>2.0" still yields GreaterThan 2.0.
            if (splitted.Length == 3)
            {
                comparator = splitted[1] switch
                {
                    ">" => Comparator.GreaterThan,
                    "<" => Comparator.LessThan,
                    ">=" => Comparator.GreaterThanOrEqual,
                    "<=" => Comparator.LessThanOrEqual,
                    _ => comparator
                };
                version = splitted[2];
            }

            try
            {
                var appVersion = VersionHelper.ToVersion(version);
                return new VersionComparator(comparator, appVersion);
            }
            catch
            {
                // Any parse failure is rethrown with the original text; the inner exception is not
                // attached.
                throw new FeatureConfigException("App version not recognized: " + appVersionDto);
            }
        }
    }
}
