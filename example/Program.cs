/*
 * Runs the example plugin in a console. Main builds a container from CreateBuilder, sets the
 * locator, creates the precreated objects and then runs the plugin. CreateBuilder holds all of
 * Main's registrations and takes the configs folder, logger and plugin assembly as input, and
 * TestPlugin reuses it before adding registrations of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Reflection;
using Autofac;
using LazyCache;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Extensions.Builder;
using Plugin.Sdk.Extensions.Container;
using Plugin.Sdk.Helpers;
using Plugin.Sdk.Models;
using Serilog;

namespace Example
{
    public static class Program
    {
        public static IContainer Locator { get; private set; }

        public static void Main(string[] args)
        {
            // An optional first argument names the configs folder. Without it, configs under the
            // working directory is used, and either folder is created if missing.
            var configsFolder = Path.GetFullPath(args.Length > 0 ? args[0] : "configs");
            Directory.CreateDirectory(configsFolder);
            // Sink callbacks go in the order error, warning, information, verbose, debug, fatal,
            // and only errors and warnings get a prefix added here.
            var logger = new LoggerConfiguration()
                .WriteTo.CustomSink((message, exception) => Console.WriteLine($"[ERROR] {message} {exception}"),
                    message => Console.WriteLine("[WARNING] " + message), Console.WriteLine,
                    Console.WriteLine, Console.WriteLine, Console.WriteLine)
                .CreateLogger();
            // Disposing the group when Main ends releases whatever the plugin added to it.
            using (var subscription = new CompositeDisposable())
            {
                CreateBuilder(configsFolder, logger, typeof(Program).Assembly).Build()
                    .SetContainerToLocator(container => Locator = container)
                    .CreateAllWithPrecreationAttribute()
                    .RunPlugin(new ExamplePlugin(), subscription);
            }
        }

        public static ContainerBuilder CreateBuilder(string configsFolder, ILogger logger, Assembly pluginAssembly)
        {
            var builder = new ContainerBuilder();
            // ConfigsDirectoryPath tells the configuration services which folder holds their
            // files.
            builder.RegisterInstance(new GeneralTerminalInfo
            {
                TerminalId = Guid.Parse("5a8f3c1e-2b7d-4e90-a1c4-d36e0f9b2a17"),
                TerminalName = "Bar 1",
                TerminalsGroupId = Guid.Parse("0c2e9d4a-7f13-4b58-9e61-a4d2b8c7f305"),
                TerminalsGroupName = "Main hall",
                RestaurantName = "Example restaurant",
                CompanyName = "Example company",
                FrontVersion = "8.1.0",
                ConfigsDirectoryPath = configsFolder
            });
            // TestPlugin registers another cache after this one, and that later registration takes
            // precedence.
            builder.RegisterInstance<IAppCache>(new CachingService());
            builder.RegisterInstance(logger);
            builder.RegisterServices(pluginAssembly)
                .RegisterHttpClientFabric()
                .RegisterTerminalServiceComponents(ctx =>
                {
                    var tags = new Dictionary<string, string>();
                    // ContainerTests expects these terminal tags among the attributes of the
                    // terminal service configuration.
                    LoggerHelpers.AddIikoTags(tags, ctx.Resolve<GeneralTerminalInfo>());
                    return tags;
                })
                .RegisterTerminalMonitoringComponents();
            return builder;
        }
    }
}
