/*
 * Plain data describing the terminal and restaurant; its values become terminal service
 * attributes, and ConfigsDirectoryPath locates configuration files.
 */
using System;

namespace Plugin.Sdk.Models
{
    public class GeneralTerminalInfo
    {
        public Guid TerminalId { get; set; }
        public string TerminalName { get; set; }
        public Guid TerminalsGroupId { get; set; }
        public string TerminalsGroupName { get; set; }
        public string RestaurantName { get; set; }
        public string CompanyName { get; set; }
        public string FrontVersion { get; set; }
        public string ConfigsDirectoryPath { get; set; }
    }
}
