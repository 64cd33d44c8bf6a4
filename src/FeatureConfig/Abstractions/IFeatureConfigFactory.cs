/*
 * Declares how a feature configuration is created from a configuration name.
 */
namespace FeatureConfig.Abstractions
{
    public interface IFeatureConfigFactory
    {
        IFeatureConfig Create(string configName);
    }
}
