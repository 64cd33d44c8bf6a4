/*
 * Serves config text from a dictionary as both the file provider and the JSON provider, so tests
 * can change or break the remote and count its downloads. Put stores each name's JSON together
 * with its SHA-1, so hash checks follow the text.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Helpers;

namespace FeatureConfigTests
{
    // Test helper: the remote location, a dictionary of file names to texts.
    internal class Remote : IFileProvider, IJsonProvider
    {
        private readonly Dictionary<string, string> _files = new();

        public int JsonFetches { get; private set; }

        public bool Unreachable { get; set; }

        public Remote Put(string name, string json)
        {
            _files[name + ".json"] = json;
            _files[name + ".sha1"] = HashHelper.GetSha1(json);
            return this;
        }

        public Task<string> GetAsync(string fileName, CancellationToken ct)
        {
            // Unreachable makes every fetch fail, hash fetches included. JsonFetches counts only
            // .json names, so hash checks are not counted.
            if (Unreachable) throw new IOException("remote unreachable");
            if (fileName.EndsWith(".json")) JsonFetches++;
            return Task.FromResult(_files.TryGetValue(fileName, out var text) ? text : null);
        }

        public Task<string> GetJson(string jsonName, CancellationToken ct) => GetAsync(jsonName + ".json", ct);

        public Task<string> GetHash(string jsonName, CancellationToken ct) => GetAsync(jsonName + ".sha1", ct);
    }
}
