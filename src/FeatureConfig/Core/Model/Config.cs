/*
 * One feature's parsed entry: its name, value type and candidate settings.
 */
namespace FeatureConfig.Core.Model
{
    public class Config
    {
        public string Feature { get; set; }
        public string Type { get; set; }
        public Setting[] Settings { get; set; }
    }
}
