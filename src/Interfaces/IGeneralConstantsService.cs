/*
 * Plugin identity: its key, token, release version and release type.
 */
namespace Plugin.Sdk.Interfaces
{
    public interface IGeneralConstantsService
    {
        string ComponentKey { get; }
        string ComponentToken { get; }
        string ReleaseVersion { get; }
        string ReleaseType { get; }
    }
}
