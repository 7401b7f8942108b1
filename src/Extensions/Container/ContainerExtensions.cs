/*
 * Container extensions used after the container is built: handing it to a locator, starting a
 * front plugin and logging the start, and eagerly resolving each registered type marked with
 * PrecreationAttribute. Each method returns the container for chaining.
 */
using Autofac;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Serilog;
using System;
using System.Linq;
using System.Reactive.Disposables;

namespace Plugin.Sdk.Extensions.Container
{
    public static class ContainerExtensions
    {
        public static IContainer SetContainerToLocator(this IContainer container, Action<IContainer> setAction)
        {
            setAction(container);
            return container;
        }
        public static IContainer RunPlugin(this IContainer container, IFrontPlugin frontPlugin, CompositeDisposable subscription)
        {
            // The logger and constants are resolved before Run, so a missing registration fails
            // before the plugin starts; the start line is written at Warning level only after Run
            // returns.
            var logger = container.Resolve<ILogger>();
            var generalSettings = container.Resolve<IGeneralConstantsService>();
            frontPlugin.Run(container, subscription);
            logger.Warning("Start project:{ComponentKey}, version:{ReleaseVersion}, env:{ReleaseType}",
                generalSettings.ComponentKey, generalSettings.ReleaseVersion,
                generalSettings.ReleaseType);
            return container;
        }
        public static IContainer CreateAllWithPrecreationAttribute(this IContainer container)
        {
            var logger = container.Resolve<ILogger>();
            // Registrations are mapped to their implementation LimitType and resolved by that
            // type; ToList forces all resolutions to finish before any log line is written.
            container.ComponentRegistry.Registrations
                .Select(item => item.Activator.LimitType)
                .Where(item => Attribute.IsDefined(item, typeof(PrecreationAttribute)))
                .Select(item => container.Resolve(item))
                .ToList()
                .ForEach(item => logger.Information("An object of type {TypeName} was pre-created automatically.", item.GetType().Name));
            return container;
        }
    }
}
