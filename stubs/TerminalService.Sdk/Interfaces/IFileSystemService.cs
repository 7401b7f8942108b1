// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
namespace TerminalService.Sdk.Interfaces
{
    public interface IFileSystemService
    {
    }
}
