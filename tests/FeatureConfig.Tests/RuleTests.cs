/*
 * Checks the rules the jobs rest on: which setting matches an environment, when a sync downloads
 * or keeps JSON, and which builder states are refused. Configs come from Remote. The first theory
 * builds FeatureConfig directly with a fixed environment, so each filter can be tried alone.
 */
using System;
using System.Threading.Tasks;
using FeatureConfig;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Model;
using FeatureConfig.Validators;
using Xunit;
using static FeatureConfigTests.JobTests;

namespace FeatureConfigTests
{
    // The rules, branches and error paths that the jobs rest on.
    public class RuleTests
    {
        [Theory]
        [InlineData("""{"Value":1,"Weight":1},{"Value":3,"Weight":3},{"Value":2,"Weight":2}""", 3)]
        [InlineData("""{"Value":1,"Weight":2,"Os":"win10"},{"Value":0,"Weight":1}""", 1)]
        [InlineData("""{"Value":1,"Weight":2,"Os":"win7, win11"},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"Architecture":"x86"},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"Channel":"default, channel-beta"},{"Value":0,"Weight":1}""", 1)]
        [InlineData("""{"Value":1,"Weight":2,"Channel":"default"},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"AppVersion":"2.0"},{"Value":0,"Weight":1}""", 1)]
        [InlineData("""{"Value":1,"Weight":2,"AppVersion":">2.0"},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"AppVersion":"<2.1"},{"Value":0,"Weight":1}""", 1)]
        [InlineData("""{"Value":1,"Weight":2,"AppVersion":">=2.0"},{"Value":0,"Weight":1}""", 1)]
        [InlineData("""{"Value":1,"Weight":2,"AppVersion":"<=1.9"},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"Additional":{"tier":"pro"}},{"Value":0,"Weight":1}""", 0)]
        [InlineData("""{"Value":1,"Weight":2,"Os":"win11"}""", -1)]
        public async Task SettingIsChosenByWeightAndFilters(string settings, int expected)
        {
            var remote = new Remote().Put("app", $$"""{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{{settings}}]}]}""");
            var environment = new AppEnvironment
            {
                PlatformVersion = PlatformVersion.Windows10,
                Architecture = ArchitectureType.X64,
                Channel = ChannelType.ChannelBeta,
                AppVersion = new Version(2, 0, 0, 0)
            };
            // Built without the builder, so the environment is set field by field rather than
            // detected.
            var config = new FeatureConfig.FeatureConfig(remote, new Repository(), null, new DefaultCustomValidator(),
                environment, new ConfigSettings { RefreshTimeSpan = TimeSpan.FromMinutes(15) }, "app");

            Assert.Equal(expected, await config.GetValue("F", Ct, -1));
        }

        /// <summary>
        /// new Version("2.0") has no build or revision, yet it still satisfies "&gt;=2.0" and gives
        /// 50. "1.5" fails that filter and matches the exact "1.5" setting, giving 30.
        /// </summary>
        [Theory]
        [InlineData("2.0", 50)]
        [InlineData("1.5", 30)]
        public async Task AppVersionWithoutBuildMatchesSettingVersion(string appVersion, int expected)
        {
            var remote = new Remote().Put("app",
                """{"Version":1,"Configs":[{"Feature":"F","Type":"int","Settings":[{"Value":50,"Weight":5,"AppVersion":">=2.0"},{"Value":30,"Weight":4,"AppVersion":"1.5"},{"Value":10,"Weight":1}]}]}""");

            var config = Builder(remote, version: appVersion).Build().Create("app");

            Assert.Equal(expected, await config.GetValue("F", Ct, -1));
        }

        [Fact]
        public async Task UnchangedHashFetchesNoJson()
        {
            var remote = new Remote().Put("app", Tabs(20, 10));
            // One factory and one Repository serve both configs, so the second config finds the
            // cache that the first one filled.
            var factory = Builder(remote).WithCustomCache(new Repository()).Build();
            await factory.Create("app").Synchronize(Ct);

            var config = factory.Create("app");
            await config.Synchronize(Ct);

            // The second sync saw the same hash and did not download the JSON again, yet it still
            // answers 10 from the cache.
            Assert.Equal(1, remote.JsonFetches);
            Assert.Equal(10, await config.GetValue("Tabs", Ct, -1));
        }

        /// <summary>
        /// Putting Type before Feature fails validation, so the old config and the cache entry are
        /// kept. Empty text clears both.
        /// </summary>
        [Theory]
        [InlineData("""{"Version":1,"Configs":[{"Type":"int","Feature":"Tabs","Settings":[{"Value":5,"Weight":1}]}]}""", 10)]
        [InlineData("", -1)]
        public async Task ChangedRemoteThatIsInvalidKeepsConfigAndEmptyClearsIt(string json, int expected)
        {
            var remote = new Remote().Put("app", Tabs(20, 10));
            var cache = new Repository();
            var config = Builder(remote).WithCustomCache(cache).Build().Create("app");
            await config.Synchronize(Ct);

            remote.Put("app", json);
            await config.Synchronize(Ct);

            Assert.Equal(expected, await config.GetValue("Tabs", Ct, -1));
            // The cache entry exists only when the config survived.
            Assert.Equal(expected != -1, cache.ContainsKey("app"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BuildRefusesMissingFileProviderOrAppEnvironment(bool withProvider)
        {
            var builder = new FeatureConfigFactoryBuilder();
            // Each case supplies exactly one of the two required parts.
            if (withProvider) builder.WithFileProvider(new Remote());
            else builder.WithAppEnvironment("default", new Version("1.0"));

            Assert.Throws<ArgumentException>(() => builder.Build());
        }

        /// <summary>
        /// The With call itself throws, before Build, when no file provider has been set.
        /// </summary>
        [Fact]
        public void LocallyChangeableProviderMustFollowFileProvider() =>
            Assert.Throws<InvalidOperationException>(() => new FeatureConfigFactoryBuilder().WithLocallyChangeableFileProvider());
    }
}
