// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TerminalService.Sdk.Interfaces
{
    public interface ITerminalService
    {
        void SubscribeUpdateConfiguration<T>(Func<T> getConfig, Action<T> updateConfig);
        Task UpdateConfigAsync<T>(T config, CancellationToken token);
    }
}
