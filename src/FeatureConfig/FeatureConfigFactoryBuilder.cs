/*
 * Fluent builder that gathers dependencies for FeatureConfigFactory. Defaults are an in-memory
 * repository, DefaultCustomValidator and a 15-minute refresh. Build requires a file provider and
 * an app environment, and falls back to a plain JsonProvider when no JSON provider was configured.
 * Call order matters because some setters capture values at call time. WithFileBackedCache
 * captures the current logger, so WithNLogLogger must come first.
 * WithLocallyChangeableFileProvider captures the file provider and repository, so it must follow
 * WithFileProvider and any cache choice; a cache set later is not seen by that wrapper.
 */
using System;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using FeatureConfig.JsonProviders;
using FeatureConfig.Providers;
using FeatureConfig.Repository;
using FeatureConfig.Validators;
using NLog;

namespace FeatureConfig
{
    public class FeatureConfigFactoryBuilder
    {
        private IFileProvider? _provider;
        private ILogger? _logger;
        private IJsonProvider? _jsonProvider;
        private AppEnvironment? _environment;
        private IJsonRepository _repository = new InMemoryJsonRepository();
        private ICustomValidator _customValidator = new DefaultCustomValidator();
        /// <summary>
        /// Replaced wholesale by WithConfigSettings, not merged.
        /// </summary>
        private ConfigSettings _settings = new() { RefreshTimeSpan = TimeSpan.FromMinutes(15) };

        public FeatureConfigFactoryBuilder WithFileProvider(IFileProvider provider)
        {
            _provider = provider;
            return this;
        }

        public FeatureConfigFactoryBuilder WithAppEnvironment(string channel, Version appVersion)
        {
            _environment = AppEnvironmentHelper.CreateAppEnvironment(channel, appVersion);
            return this;
        }

        public FeatureConfigFactoryBuilder WithInMemoryCache()
        {
            _repository = new InMemoryJsonRepository();
            return this;
        }

        public FeatureConfigFactoryBuilder WithFileBackedCache(string folder)
        {
            // The logger is captured here, so a logger set afterwards is not used by this
            // repository.
            _repository = new FileSystemJsonRepository(folder, _logger);
            return this;
        }

        public FeatureConfigFactoryBuilder WithCustomCache(IJsonRepository repository)
        {
            _repository = repository;
            return this;
        }

        public FeatureConfigFactoryBuilder WithConfigSettings(ConfigSettings settings)
        {
            _settings = settings;
            return this;
        }

        public FeatureConfigFactoryBuilder WithAdditionalValidator(ICustomValidator customValidator)
        {
            _customValidator = customValidator;
            return this;
        }

        public FeatureConfigFactoryBuilder WithLocallyChangeableFileProvider()
        {
            var provider = _provider
                           ?? throw new InvalidOperationException("provider must be set before this");
            var repository = _repository
                             ?? throw new InvalidOperationException("repository must be set before this");
            // Wraps a plain JsonProvider together with the repository captured now.
            _jsonProvider = new LocallyChangeableJsonProvider(new JsonProvider(provider, _logger), repository);
            return this;
        }

        public FeatureConfigFactoryBuilder WithNLogLogger(ILogger logger)
        {
            _logger = logger;
            return this;
        }

        public IFeatureConfigFactory Build()
        {
            // _repository and _settings are null only if null was passed to their setters, since
            // both start with defaults.
            if (_provider is null
                || _repository is null
                || _environment is null
                || _settings is null) throw new ArgumentException("not all requirements are filled");

            // Without WithLocallyChangeableFileProvider, a plain JsonProvider over the file
            // provider is used.
            return new FeatureConfigFactory(_jsonProvider ?? new JsonProvider(_provider, _logger),
                _repository,
                _customValidator,
                _logger,
                _environment,
                _settings);
        }
    }
}
