/*
 * A Serilog sink that renders each event's message and hands it to one of six delegates chosen by
 * level, so log output reaches host-supplied callbacks. The delegates are fixed at construction
 * and called synchronously inside Emit.
 */
using Serilog.Core;
using Serilog.Events;
using System;

namespace Plugin.Sdk.LogEventSinks
{
    public class CustomSink : ILogEventSink
    {
        private readonly IFormatProvider _formatProvider;
        private readonly Action<string, Exception> _onError;
        private readonly Action<string> _onWarning;
        private readonly Action<string> _onInformation;
        private readonly Action<string> _onVerbose;
        private readonly Action<string> _onDebug;
        private readonly Action<string> _onFatal;

        public CustomSink(IFormatProvider formatProvider,
            Action<string, Exception> onError,
            Action<string> onWarning,
            Action<string> onInformation,
            Action<string> onVerbose,
            Action<string> onDebug,
            Action<string> onFatal)
        {
            _formatProvider = formatProvider;
            _onError = onError;
            _onWarning = onWarning;
            _onInformation = onInformation;
            _onDebug = onDebug;
            _onVerbose = onVerbose;
            _onFatal = onFatal;
        }

        public void Emit(LogEvent logEvent)
        {
            // Rendering uses the stored format provider, which may be null.
            var message = logEvent.RenderMessage(_formatProvider);

            // Only Error passes the event's exception. Verbose, Debug and Fatal messages get a
            // bracketed prefix, so "Started" at Debug becomes "[DEBUG] Started". Warning, and any
            // level not matched above, goes to onWarning without a prefix.
            if (logEvent.Level == LogEventLevel.Error)
                _onError(message, logEvent.Exception);
            else if (logEvent.Level == LogEventLevel.Information)
                _onInformation(message);
            else if (logEvent.Level == LogEventLevel.Verbose)
                _onVerbose("[VERBOSE] " + message);
            else if (logEvent.Level == LogEventLevel.Debug)
                _onDebug("[DEBUG] " + message);
            else if (logEvent.Level == LogEventLevel.Fatal)
                _onFatal("[FATAL] " + message);
            else
                _onWarning(message);
        }
    }
}
