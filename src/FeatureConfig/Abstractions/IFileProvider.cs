/*
 * Declares an asynchronous, cancellable lookup of file content by file name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Abstractions
{
    public interface IFileProvider
    {
        Task<string> GetAsync(string fileName, CancellationToken ct);
    }
}
