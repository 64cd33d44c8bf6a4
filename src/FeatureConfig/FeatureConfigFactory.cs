/*
 * Holds one set of dependencies and hands the same instances to every FeatureConfig it creates.
 * Each created object differs only in its config id and its own cache provider. Because
 * AppEnvironment is a shared reference, UpdateChannel on any created instance changes the channel
 * seen by all of them.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using NLog;

namespace FeatureConfig
{
    public class FeatureConfigFactory : IFeatureConfigFactory
    {
        private readonly IJsonProvider _jsonProvider;
        private readonly IJsonRepository _repository;
        private readonly ICustomValidator _customValidator;
        private readonly ILogger? _logger;
        private readonly AppEnvironment _environment;
        private readonly ConfigSettings _settings;

        public FeatureConfigFactory(IJsonProvider jsonProvider,
            IJsonRepository repository,
            ICustomValidator customValidator,
            ILogger? logger,
            AppEnvironment environment,
            ConfigSettings settings)
        {
            _jsonProvider = jsonProvider;
            _repository = repository;
            _customValidator = customValidator;
            _logger = logger;
            _environment = environment;
            _settings = settings;
        }

        /// <summary>
        /// Each call builds a new FeatureConfig and cache provider; asking twice for the same name
        /// does not reuse the earlier one.
        /// </summary>
        public IFeatureConfig Create(string configName) 
            => new FeatureConfig(_jsonProvider, _repository, _logger, _customValidator, _environment, _settings, configName);
    }
}
