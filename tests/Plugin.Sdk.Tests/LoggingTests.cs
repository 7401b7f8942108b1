/*
 * Tests the SDK's logging helpers: the custom sink's routing by level, the WithoutSentry marker,
 * shortening of environment names, and how terminal tags reach the Sentry options' default tags.
 */
using System;
using System.Collections.Generic;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Helpers;
using Plugin.Sdk.Models;
using Sentry.Serilog;
using Serilog;
using Xunit;

namespace Plugin.Sdk.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void CustomSinkRoutesEachLevelToItsCallback()
        {
            var received = new List<string>();
            Exception errorException = null;
            // Callbacks go in the order error, warning, information, verbose, debug, fatal.
            // MinimumLevel.Verbose is needed because Serilog's default minimum of Information
            // would drop the first two events.
            var logger = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .WriteTo.CustomSink(
                    (message, exception) => { received.Add("error:" + message); errorException = exception; },
                    message => received.Add("warning:" + message),
                    message => received.Add("information:" + message),
                    message => received.Add("verbose:" + message),
                    message => received.Add("debug:" + message),
                    message => received.Add("fatal:" + message))
                .CreateLogger();
            var failure = new InvalidOperationException("boom");

            logger.Verbose("v {Number}", 1);
            logger.Debug("d {Number}", 2);
            logger.Information("i {Number}", 3);
            logger.Warning("w {Number}", 4);
            logger.Error(failure, "e {Number}", 5);
            logger.Fatal("f {Number}", 6);

            // Verbose, debug and fatal messages arrive with a bracketed level prefix, while
            // information, warning and error arrive bare, and the error callback also receives the
            // exception object.
            Assert.Equal(new[]
            {
                "verbose:[VERBOSE] v 1", "debug:[DEBUG] d 2", "information:i 3",
                "warning:w 4", "error:e 5", "fatal:[FATAL] f 6"
            }, received);
            Assert.Same(failure, errorException);
        }

        [Fact]
        public void WithoutSentryMarksEventsExcludedFromSentry()
        {
            string rendered = null;
            var logger = new LoggerConfiguration()
                .WriteTo.CustomSink((m, e) => { }, m => { }, m => rendered = m, m => { }, m => { }, m => { })
                .CreateLogger();

            // The marker adds an ExcludeFromSentry property set to true, which the template then
            // renders into the message.
            logger.WithoutSentry().Information("excluded: {ExcludeFromSentry}");

            Assert.Equal("excluded: True", rendered);
        }

        [Theory]
        [InlineData("Development", "dev")]
        [InlineData("DEV-2", "dev")]
        [InlineData("Release", "prod")]
        public void PrettifyEnvironmentGivesDevOrProd(string environment, string expected)
        {
            // Both a full name and an upper-case variant with a suffix map to dev, while Release
            // maps to prod.
            Assert.Equal(expected, LoggerHelpers.PrettifyEnvironment(environment));
        }

        [Fact]
        public void TerminalTagsReachSentryDefaultTags()
        {
            var terminalId = Guid.NewGuid();
            var tags = new Dictionary<string, string> { { "Plugin", "example" } };
            var options = new SentrySerilogOptions();

            // The terminal's tags are added to a dictionary that already has an entry, and
            // AddDefaultTags copies that entry along with the new ones into DefaultTags.
            LoggerHelpers.AddIikoTags(tags, new GeneralTerminalInfo { TerminalId = terminalId, FrontVersion = "8.1" });
            LoggerHelpers.AddDefaultTags(options, tags);

            Assert.Equal(terminalId.ToString(), options.DefaultTags["TerminalId"]);
            Assert.Equal("8.1", options.DefaultTags["FrontVersion"]);
            Assert.Equal("example", options.DefaultTags["Plugin"]);
        }
    }
}
