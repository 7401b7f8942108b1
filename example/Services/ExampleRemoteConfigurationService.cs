/*
 * Remote configuration for ExampleConfig. The base class handles the exchange with the terminal
 * service, and this subclass only supplies the default, whose greeting differs from the
 * file-backed service's default.
 */
using Example.Models;
using LazyCache;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Example.Services
{
    public class ExampleRemoteConfigurationService : RemoteConfigurationService<ExampleConfig>
    {
        public ExampleRemoteConfigurationService(ITerminalService terminalService, GeneralTerminalInfo generalTerminal,
            IAppCache appCache, ILogger logger)
            : base(terminalService, generalTerminal, appCache, logger)
        {
        }

        protected override ExampleConfig GetDefaultConfig() => new ExampleConfig { Greeting = "Hello from the terminal service" };
    }
}
