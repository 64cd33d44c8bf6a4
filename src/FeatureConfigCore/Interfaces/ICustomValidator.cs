/*
 * Contract for checking a JSON object, returning whether it passes.
 */
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Core.Interfaces {
    public interface ICustomValidator {
        bool Validate(JObject jObject);
    }
}
