/*
 * Null guards for the deserialised config root, its config array and a setting array. Each throws
 * FeatureConfigException naming the type; an empty array passes.
 */
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Validators
{
    public class NullValidator
    {
        public void NotNull(FeatureConfigDto obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(FeatureConfigDto)} is null");
            }
        }

        public void NotNull(ConfigDto[] obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(ConfigDto)} array is null");
            }
        }

        public void NotNull(SettingDto[] obj)
        {
            if (obj == null)
            {
                throw new FeatureConfigException($"{nameof(SettingDto)} array is null");
            }
        }
    }
}
