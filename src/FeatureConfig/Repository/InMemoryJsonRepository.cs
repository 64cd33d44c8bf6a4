/*
 * Keeps JSON strings in a dictionary keyed by id for the life of the instance. Missing ids read as
 * null, Store overwrites and Delete ignores unknown ids.
 */
using FeatureConfig.Abstractions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace FeatureConfig.Repository
{
    [ExcludeFromCodeCoverage]
    internal class InMemoryJsonRepository : IJsonRepository
    {
        /// <summary>
        /// Uses the default string comparer, so ids are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, string> _jsons = new Dictionary<string, string>();
        /// <summary>
        /// A null id makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public string GetJson(string jsonId)
        {
            if (_jsons.ContainsKey(jsonId))
            {
                return _jsons[jsonId];
            }

            return null;
        }

        public void Store(string json, string jsonId)
        {
            if (_jsons.ContainsKey(jsonId))
            {
                _jsons[jsonId] = json;
            }
            else
            {
                _jsons.Add(jsonId, json);
            }
        }

        public void Delete(string jsonId)
        {
            if (_jsons.ContainsKey(jsonId))
            {
                _jsons.Remove(jsonId);
            }
        }
    }
}
