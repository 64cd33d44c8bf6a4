using FeatureConfig.Abstractions;

namespace Example
{
    // Plays the app's part: a local folder stands for the remote location.
    public class FolderFileProvider : IFileProvider
    {
        private readonly string _folder;

        public FolderFileProvider(string folder)
        {
            _folder = folder;
        }

        public async Task<string> GetAsync(string fileName, CancellationToken ct)
        {
            var path = Path.Combine(_folder, fileName);
            return File.Exists(path) ? await File.ReadAllTextAsync(path, ct) : null!;
        }
    }
}
