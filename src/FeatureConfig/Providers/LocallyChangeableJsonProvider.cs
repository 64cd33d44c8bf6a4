/*
 * Wraps another IJsonProvider so that a JSON kept in the given repository takes precedence over
 * the remote one. When the repository holds a JSON under the name, GetJson returns it and GetHash
 * hashes it locally, so the hash always matches that content. When it holds none, both calls go to
 * the wrapped provider.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Helpers;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Providers
{
    internal class LocallyChangeableJsonProvider : IJsonProvider
    {
        private readonly IJsonProvider _provider;
        private readonly IJsonRepository _repository;

        public LocallyChangeableJsonProvider(IJsonProvider provider, IJsonRepository repository)
        {
            _provider = provider;
            _repository = repository;
        }

        public async Task<string> GetJson(string jsonName, CancellationToken ct)
        {
            var localJson = _repository.GetJson(jsonName);

            // Only null falls through to the wrapped provider; an empty stored string is returned
            // as it is.
            if (localJson == null)
            {
                return await _provider.GetJson(jsonName, ct);
            }

            return localJson;
        }

        public async Task<string> GetHash(string jsonName, CancellationToken ct)
        {
            var localJson = _repository.GetJson(jsonName);

            if (localJson == null)
            {
                return await _provider.GetHash(jsonName, ct);
            }

            return HashHelper.GetSha1(localJson);
        }
    }
}
