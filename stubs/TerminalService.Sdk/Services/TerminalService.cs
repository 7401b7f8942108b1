// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
// It keeps the configuration callback and the last configuration sent, and plays a configuration that the server pushes.
using System;
using System.Threading;
using System.Threading.Tasks;
using Clients.Keycloak;
using TerminalService.Sdk.Interfaces;

namespace TerminalService.Sdk.Services
{
    public class TerminalService : ITerminalService
    {
        private readonly ITerminalServiceConfiguration _configuration;
        private readonly IKeycloakAuthClient _authClient;
        private Delegate _updateConfig;

        public TerminalService(ITerminalServiceConfiguration configuration, IKeycloakAuthClient authClient)
        {
            _configuration = configuration;
            _authClient = authClient;
        }

        public object LastSentConfig { get; private set; }

        public void SubscribeUpdateConfiguration<T>(Func<T> getConfig, Action<T> updateConfig)
        {
            _updateConfig = updateConfig;
        }

        public Task UpdateConfigAsync<T>(T config, CancellationToken token)
        {
            LastSentConfig = config;
            return Task.CompletedTask;
        }

        public void PushConfiguration<T>(T config)
        {
            ((Action<T>)_updateConfig)(config);
        }
    }
}
