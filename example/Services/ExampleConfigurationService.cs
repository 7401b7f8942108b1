/*
 * File-backed configuration for ExampleConfig: it supplies the base and working XML file names and
 * a fresh default, which the ConfigurationService base falls back to when no file yields a config.
 */
using Example.Models;
using LazyCache;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;

namespace Example.Services
{
    public class ExampleConfigurationService : ConfigurationService<ExampleConfig>
    {
        public ExampleConfigurationService(GeneralTerminalInfo generalTerminal, IAppCache appCache, ILogger logger)
            : base(generalTerminal, appCache, logger)
        {
        }

        protected override string BaseConfigFileName => "base.example_config.xml";
        protected override string ConfigFileName => "example_config.xml";
        protected override ExampleConfig GetDefaultConfig() => new ExampleConfig();
    }
}
