/*
 * Runs FeatureConfigValidator.ValidateJsonStrict on JSON written to temporary files: one valid
 * file that uses every filter, and one theory case per refusal. Each refused case must throw a
 * FeatureConfigException whose message contains the given text, and each file is deleted after its
 * check.
 */
using System;
using System.IO;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Validators;
using Xunit;

namespace FeatureConfigTests
{
    public class ValidatorTests
    {
        [Fact]
        public void ValidateJsonStrictAcceptsValidFileAndRefusesMissingOne()
        {
            // Uses every setting filter at once, each in an accepted form, so passing shows that
            // all of them are accepted together.
            var path = Write("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":2,"Weight":2,"Os":"win10, win11","Architecture":"x64","AppVersion":">=2.0","Channel":"channel-beta","Additional":{"tier":"pro"}},{"Value":1,"Weight":1}]}]}""");

            FeatureConfigValidator.ValidateJsonStrict(path);

            File.Delete(path);
            // After deletion the path no longer exists, and the validator reports this as
            // FileNotFoundException rather than FeatureConfigException.
            Assert.Throws<FileNotFoundException>(() => FeatureConfigValidator.ValidateJsonStrict(path));
        }

        /// <summary>
        /// The cases, in order, are: broken JSON; a repeated key; Type before Feature, counted as
        /// missing fields; null Settings; Version 2; an unknown type; an empty Settings array; a
        /// value not of the declared type; two equal weights; an unknown OS; the same OS twice,
        /// split even without a space; an unknown architecture; an unknown channel; "=&gt;" instead
        /// of "&gt;="; and an Additional value of only whitespace.
        /// </summary>
        [Theory]
        [InlineData("""{"Version":1,"Configs":[}""", "Unable to parse provided json")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Value":1,"Weight":1}]}]}""", "Duplication found")]
        [InlineData("""{"Version":1,"Configs":[{"Type":"int","Feature":"F","Settings":[{"Value":1,"Weight":1}]}]}""", "Config does not have one or more mandatory fields")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":null}]}""", "SettingDto array is null")]
        [InlineData("""{"Version":2,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1}]}]}""", "Config version [2] is not supported")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"float","Settings":[{"Value":1.5,"Weight":1}]}]}""", "value type not supported")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[]}]}""", "Settings are not provided")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"bool","Settings":[{"Value":1,"Weight":1}]}]}""", "miss-matches the object [1]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1},{"Value":2,"Weight":1}]}]}""", "Feature weights are duplicated: [1]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"Os":"win95"}]}]}""", "Not supported OS found: [win95]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"Os":"win10,win10"}]}]}""", "Os duplication found: [win10]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"Architecture":"arm64"}]}]}""", "Not supported architecture found: [arm64]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"Channel":"nightly"}]}]}""", "Not supported channel found: [nightly]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"AppVersion":"=>2.0"}]}]}""", "Version format not supported [=>2.0]")]
        [InlineData("""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":1,"Weight":1,"Additional":{"tier":" "}}]}]}""", "Optional setting format not supported [tier]")]
        public void ValidateJsonStrictNamesTheFault(string json, string fault)
        {
            var path = Write(json);

            var exception = Assert.Throws<FeatureConfigException>(() => FeatureConfigValidator.ValidateJsonStrict(path));

            // Contains rather than Equal, so the message may carry more text around the fault.
            Assert.Contains(fault, exception.Message);
            File.Delete(path);
        }

        private static string Write(string json)
        {
            // A new Guid on each call keeps the files of different tests apart.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(path, json);
            return path;
        }
    }
}
