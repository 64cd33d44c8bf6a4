/*
 * Plain data holder for one setting: its value, a weight, the targeting text fields and extra
 * JSON.
 */
using Newtonsoft.Json.Linq;

namespace FeatureConfig.Core.Model.Dto {
    public class SettingDto {
        public object Value { get; set; }
        public int Weight { get; set; }
        /// <summary>
        /// These are raw strings; GetEnumValueByDescription can turn text such as "x64" into an
        /// enum member, giving NotSupported when nothing matches.
        /// </summary>
        public string Os { get; set; }
        public string Architecture { get; set; }
        public string AppVersion { get; set; }
        public string Channel { get; set; }
        public JObject Additional { get; set; }
    }
}
