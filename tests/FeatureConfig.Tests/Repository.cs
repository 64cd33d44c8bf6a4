/*
 * Keeps cached JSON in the dictionary itself, so tests can seed, read and edit it by key; GetJson
 * returns null for an unknown key.
 */
using System.Collections.Generic;
using FeatureConfig.Abstractions;

namespace FeatureConfigTests
{
    // Test helper: the app's own cache store.
    internal class Repository : Dictionary<string, string>, IJsonRepository
    {
        public string GetJson(string jsonId) => TryGetValue(jsonId, out var json) ? json : null;

        public void Store(string json, string jsonId) => this[jsonId] = json;

        public void Delete(string jsonId) => Remove(jsonId);
    }
}
