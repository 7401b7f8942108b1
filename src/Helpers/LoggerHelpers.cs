/*
 * Logging helpers that normalize an environment name and copy tags into Sentry Serilog options or
 * into a tag dictionary.
 */
using Plugin.Sdk.Models;
using Sentry.Serilog;
using System;
using System.Collections.Generic;

namespace Plugin.Sdk.Helpers
{
    public static class LoggerHelpers
    {
        public static string PrettifyEnvironment(string environment)
        {
            environment = environment.ToLower();
            // Any value containing "dev" after lowercasing maps to "dev", as "Development" does;
            // everything else, including "staging", maps to "prod".
            if (environment.Contains("dev"))
                return "dev";
            return "prod";
        }

        public static void AddDefaultTags(SentrySerilogOptions item, Dictionary<string, string> tags)
        {
            foreach (var tag in tags)
                item.DefaultTags.Add(tag.Key, tag.Value);
        }

        public static void AddIikoTags(Dictionary<string, string> tags, GeneralTerminalInfo terminalInfo)
        {
            // Dictionary.Add throws if either key is already present in tags.
            tags.Add("TerminalId", terminalInfo.TerminalId.ToString());
            tags.Add("FrontVersion", terminalInfo.FrontVersion);
        }
    }
}
