/*
 * Builds the container the tests use: it calls Program.CreateBuilder against the test assembly, so
 * convention binding picks up the classes below, and it collects each log line into a list. A temp
 * configs folder and a private cache keep each instance apart from the others, and Dispose removes
 * both the container and the folder. The other classes here are what the tests resolve or expect
 * the convention to skip.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk.Tests
{
    // The plugin side of the tests: what a plugin built on the SDK declares, and its container as the example builds it.
    public class TestPlugin : IFrontPlugin, IDisposable
    {
        public TestPlugin()
        {
            // Each instance gets a uniquely named temp folder, so config files written by one test
            // never reach another.
            ConfigsFolder = Directory.CreateTempSubdirectory("plugin-sdk-").FullName;
            var logger = new LoggerConfiguration()
                .WriteTo.CustomSink((message, exception) => Log.Add("[ERROR] " + message), Log.Add, Log.Add, Log.Add, Log.Add, Log.Add)
                .CreateLogger();
            var builder = Example.Program.CreateBuilder(ConfigsFolder, logger, typeof(TestPlugin).Assembly);
            // ContainerTests expects the precreation step to create this type and log its name.
            builder.RegisterType<Precreated>().AsSelf();
            // CachingService's default cache is shared by the whole process: each test gets a cache of its own.
            builder.RegisterInstance<IAppCache>(new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions()))));
            // Autofac uses the last registration made for a service, so the cache registered above
            // replaces the default from CreateBuilder.
            Container = builder.Build();
        }

        public string ConfigsFolder { get; }
        public List<string> Log { get; } = new List<string>();
        public IContainer Container { get; }
        public IContainer RunContainer { get; private set; }
        public CompositeDisposable RunSubscription { get; private set; }

        /// <summary>
        /// Records what RunPlugin passed in, for ContainerTests to compare against the container
        /// and group it supplied.
        /// </summary>
        public void Run(IContainer container, CompositeDisposable subscription)
        {
            RunContainer = container;
            RunSubscription = subscription;
        }

        public void Dispose()
        {
            // The container is disposed first, then the recursive delete removes each file the
            // tests wrote.
            Container.Dispose();
            Directory.Delete(ConfigsFolder, true);
        }
    }

    [Precreation]
    public class Precreated
    {
    }

    public class TestConfig
    {
        /// <summary>
        /// Tests look for this name whenever no file supplies a config.
        /// </summary>
        public string Name { get; set; } = "default";
    }

    /// <summary>
    /// Found by convention binding. Its key and token feed the terminal service and sign-in
    /// options, and its version and type feed the start log line and the version attribute.
    /// </summary>
    public class GeneralConstantsService : IGeneralConstantsService
    {
        public string ComponentKey => "TestPlugin";
        public string ComponentToken => "secret-token";
        public string ReleaseVersion => "2.3.4";
        public string ReleaseType => "dev";
    }

    public class TestConfigurationService : ConfigurationService<TestConfig>
    {
        private readonly GeneralTerminalInfo _generalTerminal;

        public TestConfigurationService(GeneralTerminalInfo generalTerminal, IAppCache appCache, ILogger logger)
            : base(generalTerminal, appCache, logger)
        {
            _generalTerminal = generalTerminal;
        }

        /// <summary>
        /// Settable so a test can point at a missing file. The default name is a file the tests
        /// expect beside the test assembly.
        /// </summary>
        public string BaseFileName { get; set; } = "base.test_config.xml";
        protected override string BaseConfigFileName => BaseFileName;
        protected override string ConfigFileName => "test_config.xml";
        protected override TestConfig GetDefaultConfig() => new TestConfig();
        /// <summary>
        /// Puts the backup file in the configs folder, where the tests write and read it.
        /// </summary>
        protected override string GetBackupConfigFilePath() => Path.Combine(_generalTerminal.ConfigsDirectoryPath, "backup.xml");
    }

    public class TestRemoteConfigurationService : RemoteConfigurationService<TestConfig>
    {
        public TestRemoteConfigurationService(ITerminalService terminalService, GeneralTerminalInfo generalTerminal,
            IAppCache appCache, ILogger logger)
            : base(terminalService, generalTerminal, appCache, logger)
        {
        }

        protected override TestConfig GetDefaultConfig() => new TestConfig();
    }

    public interface IUnexportedService
    {
    }

    /// <summary>
    /// Internal, so convention binding leaves IUnexportedService unregistered.
    /// </summary>
    internal class UnexportedService : IUnexportedService
    {
    }

    public interface IAbstractService
    {
    }

    /// <summary>
    /// Abstract, so IAbstractService has no class to bind to.
    /// </summary>
    public abstract class AbstractService : IAbstractService
    {
    }
}
