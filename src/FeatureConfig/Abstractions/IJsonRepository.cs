/*
 * Declares storage of JSON strings keyed by an id: read, store and delete.
 */
namespace FeatureConfig.Abstractions
{
    public interface IJsonRepository
    {
        string GetJson(string jsonId);
        void Store(string json, string jsonId);
        void Delete(string jsonId);
    }
}
