/*
 * Persists each JSON as '<jsonId>.json' under a base folder. GetJson returns null when the file is
 * missing, so callers can fall back to another source.
 */
using System.Diagnostics.CodeAnalysis;
using FeatureConfig.Abstractions;
using NLog;
using System.IO;

namespace FeatureConfig.Repository
{
    [ExcludeFromCodeCoverage]
    internal class FileSystemJsonRepository : IJsonRepository
    {
        private readonly string _basePath;
        private readonly ILogger _logger;
        public FileSystemJsonRepository(string basePath, ILogger logger)
        {
            _basePath = basePath;
            _logger = logger;
        }
        public string GetJson(string jsonId)
        {
            return GetFilesContent(GetJsonFile(jsonId));
        }

        public void Store(string json, string jsonId)
        {
            // Logs the full JSON content, not only the id.
            _logger?.Info($"Storing [{json}] to [{_basePath}]");

            var folderPath = Path.GetDirectoryName(GetJsonFile(jsonId));
            // Creates the base folder and any missing parents on the first store; WriteAllText
            // then overwrites any existing file.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            File.WriteAllText(GetJsonFile(jsonId), json);
        }

        public void Delete(string jsonId)
        {
            _logger?.Info($"Deleting [{jsonId}]");
            var path = GetJsonFile(jsonId);
            // Deleting a missing file does nothing.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private string GetJsonFile(string jsonId)
        {
            // Example: base 'cfg' and id 'app' give 'cfg/app.json', with the platform's separator.
            return Path.Combine(_basePath, jsonId + ".json");
        }

        private string GetFilesContent(string path)
        {
            _logger?.Info($"Reading [{path}]");
            if (File.Exists(path))
            {
                return File.ReadAllText(path);
            }

            return null;
        }
    }
}
