/*
 * Checks raw JSON text: a file must exist, the text must be non-blank, start and end with matching
 * braces or brackets and parse, and an object must not repeat a property name. Failures surface as
 * FeatureConfigException, except the missing file, which is a FileNotFoundException.
 */
using FeatureConfig.Core.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace FeatureConfig.Validators
{
    public class JsonValidator
    {
        public void FileExist(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"File [{path}] does not exists");
            }
        }

        public void IsValid(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new FeatureConfigException("Json string not provided");
            }

            json = json.Trim();
            // Example: ' {"a":1} ' passes after trimming, while '42' or '"text"' is rejected
            // without being parsed.
            if ((json.StartsWith("{") && json.EndsWith("}")) || (json.StartsWith("[") && json.EndsWith("]")))
            {
                try
                {
                    JToken.Parse(json);
                }
                catch (Exception e)
                {
                    throw new FeatureConfigException("Unable to parse provided json", new JsonException("Unable to parse provided json", e));
                }
            }
            else
            {
                throw new FeatureConfigException("Json string starts or ends with unsupported character", new JsonException($"Json string starts or ends with unsupported character"));
            }
        }

        public void NoDuplication(string json)
        {
            try
            {
                // Any parse failure is reported as duplication, including text whose root is an
                // array, because JObject.Parse needs an object.
                JObject.Parse(json, new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error });
            }
            catch (Exception e)
            {
                throw new FeatureConfigException("Duplication found", e);
            }
        }
    }
}
