/*
 * Returns a logger that adds ExcludeFromSentry = true to every event it writes.
 */
using Serilog;

namespace Plugin.Sdk.Extensions
{
    public static class LoggerExtensions
    {
        public static ILogger WithoutSentry(this ILogger logger)
        {
            return logger.ForContext("ExcludeFromSentry", true);
        }
    }
}
