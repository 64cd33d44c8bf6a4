/*
 * Fetches a named config and its hash through the file provider by adding '.json' or '.sha1' to
 * the name, and logs each request when a logger is given. The cache provider asks for the hash
 * first and asks for the JSON only when the hash differs.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces.Internal;
using NLog;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.JsonProviders
{
    public class JsonProvider : IJsonProvider
    {
        private readonly IFileProvider _fileProvider;

        private readonly ILogger _logger;

        /// <summary>
        /// The logger may be null, because every log call is null-conditional.
        /// </summary>
        internal JsonProvider(IFileProvider fileProvider, ILogger logger)
        {
            _fileProvider = fileProvider;
            _logger = logger;
        }

        public async Task<string> GetJson(string jsonName, CancellationToken ct)
        {
            _logger?.Info($"Fetching [{jsonName}] json from remote");
            return await _fileProvider.GetAsync(jsonName + ".json", ct);
        }

        public async Task<string> GetHash(string jsonName, CancellationToken ct)
        {
            _logger?.Info($"Fetching [{jsonName}] hash from remote");
            return await _fileProvider.GetAsync(jsonName + ".sha1", ct);
        }
    }
}
