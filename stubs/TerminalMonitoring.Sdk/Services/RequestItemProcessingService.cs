// Stand-in for the maker's TerminalMonitoring.Sdk, the client of the local monitoring agent: a plain type, no agent is called.
using TerminalMonitoring.Sdk.Interfaces;

namespace TerminalMonitoring.Sdk.Services
{
    public class RequestItemProcessingService : IRequestItemProcessingService
    {
    }
}
