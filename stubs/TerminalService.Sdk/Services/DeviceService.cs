// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
using System;
using TerminalService.Sdk.Interfaces;

namespace TerminalService.Sdk.Services
{
    public class DeviceService : IDeviceService
    {
        // This machine has no device id.
        public Guid TryGetDeviceGuid() => Guid.Empty;
    }
}
