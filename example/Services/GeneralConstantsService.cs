/*
 * Constant identity of the example plugin, found by RegisterServices and bound to
 * IGeneralConstantsService.
 */
using Plugin.Sdk.Interfaces;

namespace Example.Services
{
    public class GeneralConstantsService : IGeneralConstantsService
    {
        public string ComponentKey => "ExamplePlugin";
        public string ComponentToken => "example-token";
        public string ReleaseVersion => "1.0.0";
        public string ReleaseType => "dev";
    }
}
