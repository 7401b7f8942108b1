// Stand-in for the maker's TerminalMonitoring.Sdk, the client of the local monitoring agent: a plain type, no agent is called.
namespace TerminalMonitoring.Sdk.Models
{
    public class LocalAgentConfiguration
    {
        public string Server { get; set; }
    }
}
