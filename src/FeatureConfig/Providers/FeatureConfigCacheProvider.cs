/*
 * Keeps one feature config in memory, refreshes it from a remote source and uses a repository as
 * the persisted copy. On first use the repository copy is parsed. After that the remote hash is
 * compared with the hash of the last loaded JSON, and the JSON is downloaded, parsed and stored
 * only when they differ. GetConfig starts such a refresh once RefreshTimeSpan has passed since the
 * last attempt.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Providers
{
    public class FeatureConfigCacheProvider : IFeatureConfigCacheProvider
    {
        private readonly IJsonProvider _jsonProvider;
        private readonly IJsonRepository _jsonRepository;
        private readonly ILogger _logger;

        private readonly string _jsonId;
        /// <summary>
        /// Hash of the JSON behind _featureConfig; while it is null or empty, the next call reads
        /// the repository first.
        /// </summary>
        private string _currentHash;

        private readonly ConfigSettings _settings;
        private FeatureConfigs _featureConfig;
        /// <summary>
        /// Starts at MinValue so that the first GetConfig call always starts a refresh.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.MinValue;

        public FeatureConfigCacheProvider(IJsonProvider jsonProvider, IJsonRepository jsonRepository, ILogger logger,
            ConfigSettings settings, string jsonId)
        {
            _jsonProvider = jsonProvider;
            _jsonRepository = jsonRepository;
            _logger = logger;
            _jsonId = jsonId;
            _settings = settings;
        }
        
        public async Task Synchronize(CancellationToken ct)
        {
            LoadConfigFromRepositoryIfNoneLoaded();
            await UpdateFromRemoteIfChanged(ct);
        }

        public Task<FeatureConfigs> GetConfig(CancellationToken ct)
        {
            _logger?.Debug("Trying to return config...");
            // Example: with RefreshTimeSpan of 5 minutes and a last attempt at 10:00, a call at
            // 10:04 returns the cache and a call at 10:05 refreshes.
            if (DateTime.Now - _lastUpdateTime >= _settings.RefreshTimeSpan)
            {
                _logger?.Info("Config needs to be updated");
                LoadConfigFromRepositoryIfNoneLoaded();
                // Not awaited, so the config returned is the one held before this refresh
                // finishes, unless the refresh completes synchronously.
                UpdateFromRemoteIfChanged(ct);
            }

            _logger?.Debug("Returning config");
            return Task.FromResult(_featureConfig);
        }

        private void LoadConfigFromRepository()
        {
            _logger?.Debug($"Loading [{_jsonId}] from repository");
            var json = _jsonRepository.GetJson(_jsonId);

            if (string.IsNullOrEmpty(json))
            {
                _logger?.Warn("Repository is empty");
                return;
            }

            var hash = HashHelper.GetSha1(json);

            _featureConfig = FeatureConfigReader.Read(json);
            _currentHash = hash;
        }

        private void LoadConfigFromRepositoryIfNoneLoaded()
        {
            if (string.IsNullOrEmpty(_currentHash))
            {
                LoadConfigFromRepository();
            }
        }

        private async Task UpdateFromRemoteIfChanged(CancellationToken ct)
        {
            // Stamped before the first await, so failed attempts also wait the full interval and
            // GetConfig calls within RefreshTimeSpan start no second refresh.
            _lastUpdateTime = DateTime.Now;

            _logger?.Info("Updating config from remote...");

            try
            {
                var hash = await _jsonProvider.GetHash(_jsonId, ct);

                // Exact, case-sensitive comparison; if both values are null, no download happens.
                if (_currentHash != hash)
                {
                    _logger?.Info("Remote hash does not match local. Config needs to be updated");

                    var json = await _jsonProvider.GetJson(_jsonId, ct);

                    // A blank remote file deletes the local copy and clears the state, so
                    // GetConfig returns null until a non-blank file is fetched.
                    if (string.IsNullOrWhiteSpace(json))
                    {
                        _jsonRepository.Delete(_jsonId);
                        _featureConfig = null;
                        _currentHash = null;
                        return;
                    }

                    // Parsing comes first, so if Read throws, neither the cache nor the repository
                    // changes.
                    _featureConfig = FeatureConfigReader.Read(json);
                    _currentHash = HashHelper.GetSha1(json);

                    _jsonRepository.Store(json, _jsonId);
                }
            }
            catch (Exception e)
            {
                // All failures, cancellation included, are logged and swallowed, and the previous
                // config stays in use.
                _logger?.Error(new FeatureConfigException("Unable to update featureConfig", e),
                    "Unable to update featureConfig");
            }
        }
    }
}
