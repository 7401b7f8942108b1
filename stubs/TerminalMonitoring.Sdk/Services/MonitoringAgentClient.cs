// Stand-in for the maker's TerminalMonitoring.Sdk, the client of the local monitoring agent: a plain type, no agent is called.
using TerminalMonitoring.Sdk.Interfaces;
using TerminalMonitoring.Sdk.Models;

namespace TerminalMonitoring.Sdk.Services
{
    public class MonitoringAgentClient : IMonitoringAgentClient
    {
        private readonly LocalAgentConfiguration _configuration;

        public MonitoringAgentClient(LocalAgentConfiguration configuration)
        {
            _configuration = configuration;
        }
    }
}
