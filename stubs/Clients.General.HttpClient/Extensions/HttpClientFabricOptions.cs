// Stand-in for the maker's Clients.General.HttpClient: the options of its HTTP client fabric.
using System;

namespace Clients.General.HttpClient.Extensions
{
    public class HttpClientFabricOptions
    {
        public TimeSpan Timeout { get; set; }
    }
}
