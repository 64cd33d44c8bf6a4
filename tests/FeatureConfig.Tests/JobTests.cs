/*
 * Drives the library the way an app would: each test chains builder calls, builds a factory,
 * creates a config by name and then calls Synchronize and GetValue. Remote stands in for the
 * remote location and Repository for the app's cache, so a test can change the remote text, make
 * it unreachable, or read the cache between calls. RuleTests reuses Tabs, Builder and Ct through a
 * static import, and every call here receives Ct.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FeatureConfig;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using Newtonsoft.Json.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;
using Xunit;

namespace FeatureConfigTests
{
    // One test for each job the library offers, called as an app calls it.
    public class JobTests
    {
        /// <summary>
        /// None, because no test cancels anything; RuleTests uses this same token through its using
        /// static import.
        /// </summary>
        internal static readonly CancellationToken Ct = CancellationToken.None;

        /// <summary>
        /// One feature with two settings: a Weight 2 setting that applies only on channel-beta, and
        /// a Weight 1 setting with no filter. With the doubled dollar sign only {{...}} are holes,
        /// so single braces stay literal JSON. Tabs(20, 10) answers 20 on channel-beta and 10 on
        /// the default channel, as the tests below assert.
        /// </summary>
        internal static string Tabs(int beta, int other) =>
            $$"""{"Version":1,"Configs":[{"Feature":"Tabs","Type":"int","Settings":[{"Value":{{beta}},"Weight":2,"Channel":"channel-beta"},{"Value":{{other}},"Weight":1}]}]}""";

        /// <summary>
        /// Supplies the two parts that Build requires, the file provider and the app environment.
        /// Channel defaults to "default" and version to "2.0", and the AppVersion tests depend on
        /// that version.
        /// </summary>
        internal static FeatureConfigFactoryBuilder Builder(Remote remote, string channel = "default", string version = "2.0") =>
            new FeatureConfigFactoryBuilder().WithFileProvider(remote).WithAppEnvironment(channel, new Version(version));

        [Fact]
        public async Task BuildsFactoryAndCreatesConfig()
        {
            // Channel-beta makes the Weight 2 setting match, so the expected value is 20 rather
            // than 10.
            var config = Builder(new Remote().Put("app", Tabs(20, 10)), "channel-beta")
                .WithInMemoryCache()
                .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromMinutes(5) })
                .WithAdditionalValidator(new AcceptAll())
                .WithNLogLogger(LogManager.CreateNullLogger())
                .Build()
                .Create("app");

            await config.Synchronize(Ct);

            Assert.Equal(20, await config.GetValue("Tabs", Ct, -1));
        }

        [Fact]
        public async Task SynchronizeReplacesCachedConfigWithChangedRemote()
        {
            var remote = new Remote().Put("app", Tabs(20, 10));
            // The cache starts with different text so the test can see Synchronize overwrite it.
            var cache = new Repository { ["app"] = Tabs(2, 1) };
            var config = Builder(remote).WithCustomCache(cache).Build().Create("app");

            await config.Synchronize(Ct);

            // After the sync the cache holds exactly the remote text, and the default channel
            // selects the Weight 1 setting, which is 10.
            Assert.Equal(Tabs(20, 10), cache["app"]);
            Assert.Equal(10, await config.GetValue("Tabs", Ct, -1));
        }

        [Fact]
        public async Task GetValueAnswersMatchingSettingElseDefault()
        {
            var config = Builder(new Remote().Put("app", Tabs(20, 10))).Build().Create("app");

            // With a string default the matched value comes back as the string "10". A feature
            // that is not in the config yields the supplied default.
            Assert.Equal("10", await config.GetValue("Tabs", Ct, "none"));
            Assert.Equal(-1, await config.GetValue("Missing", Ct, -1));
        }

        [Fact]
        public async Task UpdateChannelChangesMatchingSettings()
        {
            var config = Builder(new Remote().Put("app", Tabs(20, 10))).Build().Create("app");
            await config.Synchronize(Ct);

            // There is no second Synchronize after this call, yet the next GetValue already sees
            // the Weight 2 beta setting.
            config.UpdateChannel("channel-beta");

            Assert.Equal(20, await config.GetValue("Tabs", Ct, -1));
        }

        [Fact]
        public async Task FileBackedCacheAnswersNewProcessWhileRemoteIsUnreachable()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var remote = new Remote().Put("app", Tabs(20, 10));
            // Acts as the first process: it fills the folder cache from the remote and is then
            // dropped.
            await Builder(remote).WithFileBackedCache(folder).Build().Create("app").Synchronize(Ct);

            // From here on Remote.GetAsync throws IOException, so the second process can answer
            // only from what the first one wrote to the folder.
            remote.Unreachable = true;
            var config = Builder(remote).WithFileBackedCache(folder).Build().Create("app");
            await config.Synchronize(Ct);

            Assert.Equal(10, await config.GetValue("Tabs", Ct, -1));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// With 0 minutes, GetValue refreshes and sees the new text, answering 30 on the default
        /// channel. With 15 minutes, the synced 10 is still served.
        /// </summary>
        [Theory]
        [InlineData(0, 30)]
        [InlineData(15, 10)]
        public async Task GetValueAfterRefreshTimeSpanTakesChangedRemote(int refreshMinutes, int expected)
        {
            var remote = new Remote().Put("app", Tabs(20, 10));
            var config = Builder(remote)
                .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromMinutes(refreshMinutes) })
                .Build().Create("app");
            await config.Synchronize(Ct);

            remote.Put("app", Tabs(40, 30));

            Assert.Equal(expected, await config.GetValue("Tabs", Ct, -1));
        }

        [Fact]
        public async Task LocallyChangeableProviderServesCachedJsonAndItsEdits()
        {
            var remote = new Remote().Put("app", Tabs(20, 10));
            var cache = new Repository { ["app"] = Tabs(2, 1) };
            // WithLocallyChangeableFileProvider must come after WithFileProvider (see RuleTests).
            // A zero RefreshTimeSpan makes every GetValue reread the text.
            var config = Builder(remote).WithCustomCache(cache).WithLocallyChangeableFileProvider()
                .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.Zero })
                .Build().Create("app");
            await config.Synchronize(Ct);
            // Answers from the cached Tabs(2, 1), not from the remote Tabs(20, 10).
            Assert.Equal(1, await config.GetValue("Tabs", Ct, -1));

            cache["app"] = Tabs(4, 3);

            Assert.Equal(3, await config.GetValue("Tabs", Ct, -1));
            // The remote JSON was never fetched, so the cached text and its edits are the only
            // source here.
            Assert.Equal(0, remote.JsonFetches);
        }

        [Fact]
        public async Task AdditionalSettingMatchesOnlyWhenAppValidatorAccepts()
        {
            var remote = new Remote().Put("app",
                """{"Version":1,"Configs":[{"Feature":"Plan","Type":"string","Settings":[{"Value":"pro","Weight":2,"Additional":{"tier":"pro"}},{"Value":"free","Weight":1}]}]}""");

            // Without WithAdditionalValidator, a setting that carries Additional does not match,
            // so the answer is "free". AcceptAll accepts it, and the Weight 2 "pro" setting wins.
            var byDefault = Builder(remote).Build().Create("app");
            var byApp = Builder(remote).WithAdditionalValidator(new AcceptAll()).Build().Create("app");

            Assert.Equal("free", await byDefault.GetValue("Plan", Ct, "none"));
            Assert.Equal("pro", await byApp.GetValue("Plan", Ct, "none"));
        }

        [Fact]
        public void CreateAppEnvironmentDetectsArchitectureAndChannel()
        {
            // Architecture follows Environment.Is64BitOperatingSystem, and a channel name with no
            // matching ChannelType maps to NotSupported.
            var environment = AppEnvironmentHelper.CreateAppEnvironment("channel-beta", new Version("2.1"));

            Assert.Equal(Environment.Is64BitOperatingSystem ? ArchitectureType.X64 : ArchitectureType.X86, environment.Architecture);
            Assert.Equal(ChannelType.ChannelBeta, environment.Channel);
            Assert.Equal(ChannelType.NotSupported, AppEnvironmentHelper.CreateAppEnvironment("nightly", new Version("2.1")).Channel);
        }

        [Fact]
        public async Task NLogLoggerReceivesEachStep()
        {
            // MemoryTarget keeps each rendered line in Logs, and the rule sends every level to it,
            // so the assert can look for the fetch step of Synchronize.
            var target = new MemoryTarget("memory");
            var logging = new LoggingConfiguration();
            logging.AddRuleForAllLevels(target);
            var logger = new LogFactory { Configuration = logging }.GetLogger("test");
            var config = Builder(new Remote().Put("app", Tabs(20, 10))).WithNLogLogger(logger).Build().Create("app");

            await config.Synchronize(Ct);

            Assert.Contains(target.Logs, line => line.EndsWith("Fetching [app] json from remote"));
        }

        /// <summary>
        /// Accepts every Additional object, so settings that carry one can match.
        /// </summary>
        private class AcceptAll : ICustomValidator
        {
            public bool Validate(JObject jObject) => true;
        }
    }
}
