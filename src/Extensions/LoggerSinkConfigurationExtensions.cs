/*
 * Adds a CustomSink to a Serilog configuration, routing each rendered message to the delegate for
 * its level; a null formatProvider is passed to message rendering unchanged.
 */
using Plugin.Sdk.LogEventSinks;
using Serilog;
using Serilog.Configuration;
using System;

namespace Plugin.Sdk.Extensions
{
    public static class LoggerSinkConfigurationExtensions
    {
        public static LoggerConfiguration CustomSink(this LoggerSinkConfiguration loggerConfiguration,
            Action<string, Exception> onError,
            Action<string> onWarning,
            Action<string> onInformation,
            Action<string> onVerbose,
            Action<string> onDebug,
            Action<string> onFatal,
            IFormatProvider formatProvider = null)
        {
            return loggerConfiguration.Sink(new CustomSink(formatProvider, onError, onWarning, onInformation, onVerbose, onDebug, onFatal));
        }
    }
}
