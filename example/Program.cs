/*
 * Checks the named JSON config in the remote folder, sets up logging to stderr, and builds a
 * feature config from that folder and a local cache. It then synchronizes the config and prints
 * each requested feature's value.
 */
using Example;
using FeatureConfig;
using FeatureConfig.Validators;
using NLog;
using NLog.Config;
using NLog.Targets;

// Five positional arguments plus at least one feature name are required. With fewer, the program
// exits with code 2.
if (args.Length < 6)
{
    Console.Error.WriteLine("usage: <remote folder> <cache folder> <config name> <channel> <app version> <feature>...");
    return 2;
}

var (remote, cache, configName, channel, appVersion) = (args[0], args[1], args[2], args[3], args[4]);

try
{
    FeatureConfigValidator.ValidateJsonStrict(Path.Combine(remote, configName + ".json"));
}
catch (Exception e)
{
    Console.WriteLine(e.Message);
    return 1;
}

var logging = new LoggingConfiguration();
logging.AddRule(LogLevel.Info, LogLevel.Fatal, new ConsoleTarget("console") { StdErr = true });
LogManager.Configuration = logging;

var factory = new FeatureConfigFactoryBuilder()
    .WithNLogLogger(LogManager.GetLogger("example"))
    .WithFileProvider(new FolderFileProvider(remote))
    .WithAppEnvironment(channel, new Version(appVersion))
    .WithFileBackedCache(cache)
    .Build();

var config = factory.Create(configName);
await config.Synchronize(CancellationToken.None);
// Arguments from index 5 onward are feature names, and each is looked up with "(default)" as its
// fallback value.
foreach (var feature in args.Skip(5))
{
    Console.WriteLine($"{feature}={await config.GetValue(feature, CancellationToken.None, "(default)")}");
}

return 0;
