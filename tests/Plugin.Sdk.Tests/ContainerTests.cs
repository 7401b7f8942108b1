/*
 * Checks the registrations Program.CreateBuilder makes, as built by TestPlugin. It covers
 * convention binding of the test assembly's services, the HTTP client timeout, terminal service
 * and monitoring components, and the start-up chain that sets the locator, creates marked types
 * and runs the plugin. Each test gets a fresh TestPlugin, so every Assert.Same pair checks a
 * single instance within one container.
 */
using System;
using System.Net.Http;
using System.Reactive.Disposables;
using Autofac;
using Clients.Keycloak.Models;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using TerminalMonitoring.Sdk.Interfaces;
using TerminalMonitoring.Sdk.Models;
using TerminalService.Sdk.Interfaces;
using TerminalService.Sdk.Models;
using Xunit;

namespace Plugin.Sdk.Tests
{
    public class ContainerTests : IDisposable
    {
        private readonly TestPlugin _plugin = new TestPlugin();

        public void Dispose() => _plugin.Dispose();

        [Fact]
        public void RegisterServicesBindsServicesByConvention()
        {
            var container = _plugin.Container;

            // Convention binding maps a public concrete class to its interface, and the pairs of
            // Same asserts show both configuration services are single instances.
            Assert.IsType<GeneralConstantsService>(container.Resolve<IGeneralConstantsService>());
            Assert.Same(container.Resolve<ConfigurationService<TestConfig>>(), container.Resolve<ConfigurationService<TestConfig>>());
            Assert.IsType<TestRemoteConfigurationService>(container.Resolve<RemoteConfigurationService<TestConfig>>());
            Assert.Same(container.Resolve<RemoteConfigurationService<TestConfig>>(), container.Resolve<RemoteConfigurationService<TestConfig>>());
            // Left out by the convention: an internal implementation, an abstract one, and a
            // configuration service under its own concrete type, which is reachable only through
            // its base type.
            Assert.False(container.IsRegistered<IUnexportedService>());
            Assert.False(container.IsRegistered<IAbstractService>());
            Assert.False(container.IsRegistered<TestConfigurationService>());
        }

        [Fact]
        public void HttpClientsTimeOutAfterOneMinute()
        {
            // The HTTP client fabric is configured so each resolved client times out after one
            // minute.
            Assert.Equal(TimeSpan.FromMinutes(1), _plugin.Container.Resolve<HttpClient>().Timeout);
        }

        [Fact]
        public void TerminalServiceConfigurationCarriesTheTerminalAndTheTags()
        {
            var terminal = _plugin.Container.Resolve<GeneralTerminalInfo>();

            var configuration = (TerminalServiceConfiguration)_plugin.Container.Resolve<ITerminalServiceConfiguration>();

            // The key and the version attribute come from GeneralConstantsService, with the
            // version joined to the release type, so 2.3.4 and dev give 2.3.4-dev. The device id
            // is the terminal id, and the terminal tags are merged in: one entry holds the Guid
            // itself and the TerminalId tag holds its string form.
            Assert.Equal("TestPlugin", configuration.ComponentKey);
            Assert.Equal(terminal.TerminalId, configuration.DeviceGuid);
            Assert.False(configuration.UseDefaultAttributes);
            Assert.Equal(terminal.TerminalId, configuration.Attributes["Iiko.Terminal.Id"]);
            Assert.Equal("2.3.4-dev", configuration.Attributes["App.TestPlugin.Version"]);
            Assert.Equal(terminal.TerminalId.ToString(), configuration.Attributes["TerminalId"]);
            Assert.Equal(terminal.FrontVersion, configuration.Attributes["FrontVersion"]);
        }

        [Fact]
        public void TerminalServiceComponentsResolve()
        {
            var container = _plugin.Container;

            var keycloak = container.Resolve<KeycloakClientOptions>();

            // The login is the component key and the password is the component token, both from
            // GeneralConstantsService, and only the server's scheme is checked.
            Assert.Equal(("master", "TestPlugin", "secret-token"), (keycloak.Realm, keycloak.Login, keycloak.Password));
            Assert.StartsWith("https://", keycloak.Server);
            Assert.Same(container.Resolve<ITerminalService>(), container.Resolve<ITerminalService>());
            // The device service reports Guid.Empty, while the other terminal service parts only
            // need to resolve.
            Assert.Equal(Guid.Empty, container.Resolve<IDeviceService>().TryGetDeviceGuid());
            Assert.NotNull(container.Resolve<IFileSystemService>());
            Assert.NotNull(container.Resolve<ITerminalClient>());
            Assert.NotNull(container.Resolve<ILocationClient>());
        }

        [Fact]
        public void MonitoringComponentsResolve()
        {
            var container = _plugin.Container;

            // The local agent address is fixed, and both item processing services are single
            // instances.
            Assert.Equal("http://localhost:60537", container.Resolve<LocalAgentConfiguration>().Server);
            Assert.NotNull(container.Resolve<IMonitoringAgentClient>());
            Assert.Same(container.Resolve<IRequestItemProcessingService>(), container.Resolve<IRequestItemProcessingService>());
            Assert.Same(container.Resolve<IDiagnosticItemProcessingService>(), container.Resolve<IDiagnosticItemProcessingService>());
        }

        [Fact]
        public void PluginStartsWithPrecreatedObjects()
        {
            IContainer located = null;
            var subscription = new CompositeDisposable();

            // The same chain as Program.Main, run on the test container, with the locator callback
            // capturing the container it receives.
            _plugin.Container.SetContainerToLocator(container => located = container)
                .CreateAllWithPrecreationAttribute()
                .RunPlugin(_plugin, subscription);

            Assert.Same(_plugin.Container, located);
            // The precreated type is logged by name when created, and the start line naming key,
            // version and release type is the last log entry.
            Assert.Contains("An object of type \"Precreated\" was pre-created automatically.", _plugin.Log);
            Assert.Same(_plugin.Container, _plugin.RunContainer);
            Assert.Same(subscription, _plugin.RunSubscription);
            Assert.Equal("Start project:\"TestPlugin\", version:\"2.3.4\", env:\"dev\"", _plugin.Log[^1]);
        }
    }
}
