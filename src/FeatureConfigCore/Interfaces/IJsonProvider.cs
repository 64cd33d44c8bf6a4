/*
 * Asynchronous source of named JSON documents and their hashes, both as strings and cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Core.Interfaces.Internal {
    public interface IJsonProvider {
        Task<string> GetJson(string jsonName, CancellationToken ct);
        Task<string> GetHash(string jsonName, CancellationToken ct);
    }
}
