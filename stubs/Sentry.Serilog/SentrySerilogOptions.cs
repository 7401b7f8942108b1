// Stand-in for Sentry.Serilog, which no registry serves here: its options on top of the served Sentry package.
using Sentry;

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
    }
}
