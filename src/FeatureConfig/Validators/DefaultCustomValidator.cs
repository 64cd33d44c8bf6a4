/*
 * Accepts a setting only when it has no additional criteria object.
 */
using FeatureConfig.Core.Interfaces;
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Validators
{
    public class DefaultCustomValidator : ICustomValidator
    {
        public bool Validate(JObject? jObject) => jObject == null;
    }
}
