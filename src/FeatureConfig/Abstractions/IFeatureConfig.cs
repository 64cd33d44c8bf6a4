/*
 * Declares a feature configuration that synchronizes, returns typed values with a fallback
 * default, and switches channel.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Abstractions
{
    public interface IFeatureConfig
    {
        Task Synchronize(CancellationToken ct);
        Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue);
        void UpdateChannel(string channel);
    }
}
