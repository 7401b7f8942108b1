// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
using TerminalService.Sdk.Interfaces;

namespace TerminalService.Sdk.Clients
{
    public class LocationClient : ILocationClient
    {
    }
}
