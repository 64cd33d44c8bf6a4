/*
 * Resolves typed feature values from a cached feature config document. The constructor builds a
 * cache provider for one config id. Synchronize refreshes that cache. GetValue reads the config
 * from the cache, finds the feature's entry, picks the highest-weight setting whose OS,
 * architecture, channel, app version and additional criteria all match the current AppEnvironment,
 * and converts its value to T. Failures in either call are logged and swallowed: Synchronize
 * returns normally and GetValue returns the caller's default. UpdateChannel changes the
 * AppEnvironment object this instance filters against, so later lookups use the new channel.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Providers;
using NLog;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Enums;

namespace FeatureConfig
{
    public class FeatureConfig : IFeatureConfig
    {
        private readonly IFeatureConfigCacheProvider _featureConfigCacheProvider;
        private readonly ILogger? _logger;
        private readonly ICustomValidator _customValidator;
        private readonly AppEnvironment _appEnvironment;

        public FeatureConfig(IJsonProvider jsonProvider, 
            IJsonRepository repo, 
            ILogger? logger, 
            ICustomValidator customValidator,
            AppEnvironment appEnv,
            ConfigSettings settings, 
            string jsonId)
        {
            _appEnvironment = appEnv;
            _logger = logger;
            _customValidator = customValidator;
            // The cache provider owns fetching and caching; jsonId selects which config document
            // this instance serves.
            _featureConfigCacheProvider = new FeatureConfigCacheProvider(jsonProvider, repo, _logger, settings, jsonId);
        }

        public async Task Synchronize(CancellationToken ct)
        {
            try
            {
                _logger?.Info("Synchronizing config with cache");
                // Any exception is caught below, so callers never learn that the refresh failed.
                await _featureConfigCacheProvider.Synchronize(ct);
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "Failed to synchronize with cache");
            }
        }

        public async Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue)
        {
            try
            {
                _logger?.Debug($"Getting [{feature}] value...");
                var config = await _featureConfigCacheProvider.GetConfig(ct);
                var setting = GetSetting(feature, config);
                if (setting != null)
                {
                    _logger?.Debug($"Returning value from config [{setting.Value}]...");
                    // A conversion that cannot succeed, such as a non-numeric string requested as
                    // int, throws into the catch and yields defaultValue.
                    return (T)Convert.ChangeType(setting.Value, typeof(T));
                }

                _logger?.Debug($"Returning default value [{defaultValue}]");
                return defaultValue;
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, $"Failed to get [{feature}] value. Returning default value: [{defaultValue}]");
                return defaultValue;
            }
        }

        public void UpdateChannel(string channel)
        {
            _appEnvironment.Channel = channel.GetEnumValueByDescription<ChannelType>();
        }

        internal Setting? GetSetting(string feature, FeatureConfigs? featureConfig)
        {
            // Exact, case-sensitive name match; the first matching entry wins.
            var config = featureConfig?.Configs?.Where(x => x.Feature == feature).FirstOrDefault();
            // A missing feature, a null document or an empty settings array all lead GetValue to
            // fall back to the default.
            if (config is null || config.Settings!.Length == 0) return null;
            return GetValidSetting(config.Settings);
        }

        internal Setting? GetValidSetting(Setting[] settings)
        {
            // Highest weight is tried first; OrderByDescending is stable, so equal weights keep
            // document order.
            var ordered = settings.OrderByDescending(x => x.Weight);
            foreach (var setting in ordered)
            {
                // An empty list means no restriction. With Os empty and Architecture [x64], only
                // the architecture decides the outcome.
                var os = setting.Os.Length == 0 || setting.Os.Contains(_appEnvironment.PlatformVersion);
                var architecture = setting.Architecture.Length == 0 || setting.Architecture.Contains(_appEnvironment.Architecture);
                var channel = setting.Channel.Length == 0 || setting.Channel.Contains(_appEnvironment.Channel);
                var app = IsAppVersionValid(setting.AppVersion);
                // With DefaultCustomValidator this passes only when Additional is null.
                var additional = _customValidator.Validate(setting.Additional);
                var allAreValid = os && architecture && channel && app && additional;
                // The first fully matching setting is returned, so a lower-weight match is never
                // seen.
                if (allAreValid) return setting;
            }

            return null;
        }

        /// <summary>
        /// Example: a setting parsed from "&gt;=2.0" with app version 2.1 takes the
        /// GreaterThanOrEqual branch and matches. NotComparable always matches, and any other
        /// operator never matches.
        /// </summary>
        internal bool IsAppVersionValid(VersionComparator appVersion) 
            => appVersion.ComparisonOperator switch
            {
                Comparator.Equal                => _appEnvironment.AppVersion == appVersion.AppVersion,
                Comparator.GreaterThan          => _appEnvironment.AppVersion > appVersion.AppVersion,
                Comparator.LessThan             => _appEnvironment.AppVersion < appVersion.AppVersion,
                Comparator.GreaterThanOrEqual   => _appEnvironment.AppVersion >= appVersion.AppVersion,
                Comparator.LessThanOrEqual      => _appEnvironment.AppVersion <= appVersion.AppVersion,
                Comparator.NotComparable        => true,
                _                       => false
            };
    }
}
