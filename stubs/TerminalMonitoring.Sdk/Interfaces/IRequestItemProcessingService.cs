// Stand-in for the maker's TerminalMonitoring.Sdk, the client of the local monitoring agent: a plain type, no agent is called.
namespace TerminalMonitoring.Sdk.Interfaces
{
    public interface IRequestItemProcessingService
    {
    }
}
