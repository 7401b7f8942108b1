// Stand-in for the maker's TerminalService.Sdk, the client of the terminal server: a plain type, no server is called.
using System;
using System.Collections.Generic;
using TerminalService.Sdk.Interfaces;

namespace TerminalService.Sdk.Models
{
    public class TerminalServiceConfiguration : ITerminalServiceConfiguration
    {
        public Dictionary<string, object> Attributes { get; set; }
        public string ComponentKey { get; set; }
        public Guid DeviceGuid { get; set; }
        public bool UseDefaultAttributes { get; set; }
        public string Server { get; set; }
    }
}
