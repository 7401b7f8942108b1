/*
 * A configuration service stored as indented JSON under fixed file names that also pushes saves to
 * the terminal service. The constructor hands Get and LocalSave to SubscribeUpdateConfiguration,
 * and LocalSave writes only the local files, with no UpdateConfigAsync call.
 */
using LazyCache;
using Newtonsoft.Json;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Models;
using System;
using System.Threading;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk.Services
{
    public abstract class RemoteConfigurationService<TConfig> : ConfigurationService<TConfig>
        where TConfig : class
    {
        private readonly ITerminalService _terminalService;

        protected RemoteConfigurationService(ITerminalService terminalService, GeneralTerminalInfo generalTerminal, IAppCache appCache, Serilog.ILogger logger) 
            : base(generalTerminal, appCache, logger)
        {
            _terminalService = terminalService;
            _terminalService.SubscribeUpdateConfiguration(Get, LocalSave);
        }

        protected override string BaseConfigFileName => "base.general_plugin_config.json";
        protected override string ConfigFileName => "general_plugin_config.json";

        protected override string GetConfigAsString(TConfig config) => config.ToJson(Formatting.Indented);
        protected override TConfig GetConfigAsObject(string config) => config.GetObjectFromJson<TConfig>();

        public override void Save(TConfig config)
        {
            try 
            { 
                base.Save(config);

                // The remote update is waited on synchronously after the local save; any failure,
                // local or remote, is logged and not rethrown, unlike the base Save.
                _terminalService.UpdateConfigAsync(config, CancellationToken.None).Wait();
            } 
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
        }

        private void LocalSave(TConfig config) => base.Save(config);
    }
}
