/*
 * Exposes an asynchronous Synchronize step and a GetConfig call returning FeatureConfigs, each
 * taking a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig.Core.Model;

namespace FeatureConfig.Core.Interfaces.Internal {
    public interface IFeatureConfigCacheProvider {
        Task Synchronize(CancellationToken ct);
        Task<FeatureConfigs> GetConfig(CancellationToken ct);
    }
}
