/*
 * Validates one feature's settings: each value must suit the declared type, weights must be unique
 * within the feature, and the optional OS, architecture and channel filters must be
 * comma-separated lists of known names without repeats. AppVersion must be a plain version or one
 * prefixed with <, >, <= or >=, and Additional must hold no null or blank top-level values. Each
 * check returns when its input is acceptable or absent, and throws FeatureConfigException
 * otherwise.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace FeatureConfig.Validators
{
    public class SettingValidator
    {
        /// <summary>
        /// Allowed architecture names; input is trimmed and lowercased before comparison, so ' X64'
        /// is accepted.
        /// </summary>
        private readonly string[] _validArchitectures = { "x86", "x64" };

        private readonly string[] _supportedOs = new[]
        {
            "win11", "win10", "win8.1", "win7",
            "macos10.10", "macos10.11", "macos10.12", "macos10.13", "macos10.14", "macos10.15",
            "macos11.0", "macos11.1", "macos11.2", "macos11.3", "macos11.4", "macos11.5", "macos11.6",
            "macos12.0"};

        private readonly string[] _distributionChannels = new[]
        {
            "default",
            "channel-beta",
            "channel-1",
            "channel-4",
            "channel-5",
            "channel-10",
            "channel-23",
            "channel-25",
            "channel-33",
            "channel-50",
        };

        /// <summary>
        /// Type is matched case-sensitively, so 'Int' or 'integer' throws; only int, bool and
        /// string are accepted.
        /// </summary>
        public void ValueMatchesType(ConfigDto configDto, SettingDto settingDto)
        {
            switch (configDto.Type)
            {
                case "int":
                    IsInt(settingDto.Value);
                    break;
                case "bool":
                    IsBool(settingDto.Value);
                    break;
                case "string":
                    IsString(settingDto.Value);
                    break;
                default:
                    throw new FeatureConfigException($"Value type [{configDto.Type}] not supported");
            }
        }

        /// <summary>
        /// Example: weights 1, 2, 2, 3, 3 produce a message listing '2,3'. A null Settings array
        /// makes Select throw ArgumentNullException.
        /// </summary>
        public void WeightsAreUnique(ConfigDto configDto)
        {
            var weights = configDto.Settings.Select(l => l.Weight).ToArray();
            var duplicatedWeights = weights
                .GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key)
                .ToArray();

            if (duplicatedWeights.Length != 0)
            {
                throw new FeatureConfigException($"Feature weights are duplicated: [{string.Join(",", duplicatedWeights)}]");
            }
        }

        public void OsIsValid(SettingDto settingDto)
        {
            // Null means the field was left out, and it passes. An empty string throws, while
            // whitespace such as ' ' passes this check and fails below as an unsupported empty
            // name.
            if (settingDto.Os == null)
            {
                return;
            }

            if (settingDto.Os == string.Empty)
            {
                throw new FeatureConfigException("Os field is empty. Add a value or remove field altogether");
            }

            // Example: 'Win10, win7' becomes [win10, win7]; a trailing comma adds an empty name
            // that fails the supported check.
            var os = settingDto.Os.Split(',').Select(l => l.Trim().ToLowerInvariant()).ToArray();
            // Except is set-based, so it reports each unsupported name once; repeats are found
            // separately below.
            var osNotSupported = os.Except(_supportedOs).ToArray();
            if (osNotSupported.Any())
            {
                throw new FeatureConfigException($"Not supported OS found: [{string.Join(",", osNotSupported)}]");
            }

            // Runs after normalisation, so 'win10,WIN10' counts as a duplicate.
            var duplicatedOs = os.GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key)
                .ToArray();

            if (duplicatedOs.Any())
            {
                throw new FeatureConfigException($"Os duplication found: [{string.Join(",", duplicatedOs)}]");
            }
        }

        public void ArchitectureIsValid(SettingDto settingDto)
        {
            if (settingDto.Architecture == null)
            {
                return;
            }

            if (settingDto.Architecture == string.Empty)
            {
                throw new FeatureConfigException("Architecture field is empty. Add a value or remove field altogether");
            }

            // Same rules as the OS list: trim, lowercase, reject unknown names, then reject
            // repeats such as 'x86, X86'.
            var architectures = settingDto.Architecture.Split(',').Select(l => l.Trim().ToLowerInvariant()).ToArray();
            var archsNotSupported = architectures.Except(_validArchitectures).ToArray();
            if (archsNotSupported.Any())
            {
                throw new FeatureConfigException($"Not supported architecture found: [{string.Join(",", archsNotSupported)}]");
            }

            var duplicatedArchitectures = architectures.GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key)
                .ToArray();

            if (duplicatedArchitectures.Any())
            {
                throw new FeatureConfigException($"Duplicated architecture found: [{string.Join(",", duplicatedArchitectures)}]");
            }
        }

        public void ChannelIsValid(SettingDto settingDto)
        {
            if (settingDto.Channel == null)
            {
                return;
            }

            if (settingDto.Channel == string.Empty)
            {
                throw new FeatureConfigException("Channel field is empty. Add a value or remove field altogether");
            }

            // Channels follow the same pattern; 'Default' is accepted because of the lowercasing.
            var channels = settingDto.Channel.Split(',').Select(l => l.Trim().ToLowerInvariant()).ToArray();
            var channelsNotSupported = channels.Except(_distributionChannels).ToArray();
            if (channelsNotSupported.Any())
            {
                throw new FeatureConfigException($"Not supported channel found: [{string.Join(",", channelsNotSupported)}]");
            }

            var duplicatedChannels = channels.GroupBy(l => l)
                .Where(l => l.Count() > 1)
                .Select(l => l.Key)
                .ToArray();

            if (duplicatedChannels.Any())
            {
                throw new FeatureConfigException($"Duplicated channels found: [{string.Join(",", duplicatedChannels)}]");
            }
        }

        public void VersionIsValid(SettingDto settingDto)
        {
            if (settingDto.AppVersion == null)
            {
                return;
            }

            if (settingDto.AppVersion == string.Empty)
            {
                throw new FeatureConfigException("Version field is empty. Add a value or remove field altogether");
            }

            if (Version.TryParse(settingDto.AppVersion, out _))
            {
                return;
            }

            // With the operators removed, the rest must parse: '>=1.2' gives '1.2' and continues,
            // while '>1' gives '1' and throws.
            if (!Version.TryParse(settingDto.AppVersion.Replace("=", "").Replace("<", "").Replace(">", ""), out _))
            {
                throw new FeatureConfigException($"Version format not supported [{settingDto.AppVersion}]");
            }

            // The operator must come first and be one of <, >, <= or >=; '=1.2' and '1.2>' pass
            // the parse above but fail here.
            if (!Regex.Match(settingDto.AppVersion, "^[<>]=?[0-9].*").Success)
            {
                throw new FeatureConfigException($"Version format not supported [{settingDto.AppVersion}]");
            }
        }

        public void AdditionalParametersAreValid(SettingDto settingDto)
        {
            if (settingDto.Additional is null)
            {
                return;
            }

            // Nested objects and arrays are not inspected; only null values and blank strings at
            // the top level are rejected.
            var additionalParameters = settingDto.Additional.ToObject<Dictionary<string, object>>();

            if (additionalParameters is null)
            {
                throw new FeatureConfigException($"Optional setting format not supported [{settingDto.Additional}]");
            }

            foreach (var additional in additionalParameters)
            {
                if (additional.Value is null)
                {
                    throw new FeatureConfigException($"Optional setting format not supported [{additional.Key}]");
                }

                if (additional.Value is string str && string.IsNullOrWhiteSpace(str))
                {
                    throw new FeatureConfigException($"Optional setting format not supported [{additional.Key}]");
                }
            }
        }

        private void IsInt(object value)
        {
            // Accepts both int and Int64; a double, even 1.0, fails.
            if (!(value is int || value is Int64))
            {
                throw new FeatureConfigException($"[{value}] is not int");
            }
        }

        private void IsBool(object value)
        {
            if (!(value is bool))
            {
                throw new FeatureConfigException($"[{value}] is not bool");
            }
        }

        private void IsString(object value)
        {
            if (!(value is string))
            {
                throw new FeatureConfigException($"[{value}] is not string");
            }
        }
    }
}
