/*
 * Tests the file-backed and remote configuration services, each test against a fresh TestPlugin
 * container with its own temp configs folder and cache. The file tests pin which source wins:
 * backup file, then config file, then the base file beside the test assembly, then the default,
 * and that the winner is written back. The remote tests drive the terminal service directly,
 * checking the send direction and the push direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Services;
using TerminalService.Sdk.Interfaces;
using Xunit;

namespace Plugin.Sdk.Tests
{
    public class ConfigurationServiceTests : IDisposable
    {
        private readonly TestPlugin _plugin = new TestPlugin();
        private readonly TestConfigurationService _service;

        public ConfigurationServiceTests()
        {
            // Resolving through the base type yields TestConfigurationService, and the cast gives
            // access to BaseFileName.
            _service = (TestConfigurationService)_plugin.Container.Resolve<ConfigurationService<TestConfig>>();
        }

        /// <summary>
        /// xUnit calls Dispose after each test, which removes the container and the temp folder.
        /// </summary>
        public void Dispose() => _plugin.Dispose();

        private string ConfigPath => Path.Combine(_plugin.ConfigsFolder, "test_config.xml");
        private string BackupPath => Path.Combine(_plugin.ConfigsFolder, "backup.xml");

        /// <summary>
        /// Writes a file in the same XML form the service reads, so only Name varies between tests.
        /// </summary>
        private void Write(string path, string name) => File.WriteAllText(path, new TestConfig { Name = name }.ToXml());

        private static string NameIn(string path) => File.ReadAllText(path).GetObjectFromXml<TestConfig>().Name;

        [Fact]
        public void WithNoFilesTheDefaultIsSaved()
        {
            // A base file name that does not exist leaves the default as the only source.
            _service.BaseFileName = "base.missing.xml";

            Assert.Equal("default", _service.Get().Name);
            Assert.Equal("default", NameIn(ConfigPath));
        }

        [Fact]
        public void BaseFileBesideTheAssemblyIsTakenAndSaved()
        {
            // With no config or backup file, the base file beside the test assembly supplies the
            // value, and the test expects it copied into both the config and the backup file.
            Assert.Equal("from base", _service.Get().Name);
            Assert.Equal("from base", NameIn(ConfigPath));
            Assert.Equal("from base", NameIn(BackupPath));
        }

        [Fact]
        public void ConfigFileWinsOverBaseAndGetCaches()
        {
            Write(ConfigPath, "from config");

            var config = _service.Get();

            Assert.Equal("from config", config.Name);
            // The same instance on the second call shows that Get returns a cached object instead
            // of rereading the file.
            Assert.Same(config, _service.Get());
        }

        [Fact]
        public void BackupFileWinsOverBoth()
        {
            Write(ConfigPath, "from config");
            Write(BackupPath, "from backup");

            // Both files exist here, and the name from the backup is the one returned.
            Assert.Equal("from backup", _service.Get().Name);
        }

        [Fact]
        public void SaveWritesBothFilesAndRaisesChanged()
        {
            Write(ConfigPath, "from config");
            _service.Get();
            var changes = new List<string>();
            // The subscription is disposed before the asserts, so the list holds exactly what this
            // one Save emitted.
            using (_service.Changed.Subscribe(config => changes.Add(config.Name)))
            {
                _service.Save(new TestConfig { Name = "saved" });
            }

            Assert.Equal(new[] { "saved" }, changes);
            Assert.Equal("saved", NameIn(ConfigPath));
            Assert.Equal("saved", NameIn(BackupPath));
            // Get after Save returns the saved value, so the cached config is replaced as well.
            Assert.Equal("saved", _service.Get().Name);
        }

        [Fact]
        public void FileThatDoesNotParseGivesTheDefaultAndLogsTheError()
        {
            File.WriteAllText(ConfigPath, "not xml");

            Assert.Equal("default", _service.Get().Name);
            // A parse failure goes to the error callback, which TestPlugin prefixes with [ERROR].
            Assert.Contains(_plugin.Log, line => line.StartsWith("[ERROR] "));
        }

        [Fact]
        public void RemoteSaveWritesJsonAndSendsToTheTerminalService()
        {
            var remote = _plugin.Container.Resolve<RemoteConfigurationService<TestConfig>>();
            // The cast works because ITerminalService resolves to the SDK's TerminalService, which
            // records the last config sent.
            var terminalService = (TerminalService.Sdk.Services.TerminalService)_plugin.Container.Resolve<ITerminalService>();
            var config = new TestConfig { Name = "remote" };

            // The test expects JSON under a fixed file name in the configs folder, and the very
            // same object passed on to the terminal service.
            remote.Save(config);

            var path = Path.Combine(_plugin.ConfigsFolder, "general_plugin_config.json");
            Assert.Equal("remote", File.ReadAllText(path).GetObjectFromJson<TestConfig>().Name);
            Assert.Same(config, terminalService.LastSentConfig);
        }

        [Fact]
        public void PushedRemoteConfigIsSavedLocallyAndNotSentBack()
        {
            var remote = _plugin.Container.Resolve<RemoteConfigurationService<TestConfig>>();
            var terminalService = (TerminalService.Sdk.Services.TerminalService)_plugin.Container.Resolve<ITerminalService>();

            // The remote service is resolved first. PushConfiguration invokes the callback given
            // to SubscribeUpdateConfiguration, and remote.Get then returns the pushed value while
            // LastSentConfig stays null.
            terminalService.PushConfiguration(new TestConfig { Name = "pushed" });

            Assert.Equal("pushed", remote.Get().Name);
            Assert.Null(terminalService.LastSentConfig);
        }
    }
}
