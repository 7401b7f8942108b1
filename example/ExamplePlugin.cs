/*
 * Exercises both configuration services when run: it resolves the file-backed and the remote
 * service from the container. For each one it gets the config, raises its save count by one, saves
 * it back, and prints the service type with the config as one-line JSON.
 */
using System;
using System.Reactive.Disposables;
using Autofac;
using Example.Models;
using Newtonsoft.Json;
using Plugin.Sdk.Extensions;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Services;

namespace Example
{
    public class ExamplePlugin : IFrontPlugin
    {
        public void Run(IContainer container, CompositeDisposable subscription)
        {
            IConfigurationService<ExampleConfig> local = container.Resolve<ConfigurationService<ExampleConfig>>();
            IConfigurationService<ExampleConfig> remote = container.Resolve<RemoteConfigurationService<ExampleConfig>>();
            foreach (var service in new[] { local, remote })
            {
                var config = service.Get();
                config.SaveCount++;
                service.Save(config);
                Console.WriteLine($"Saved {service.GetType().Name}: {config.ToJson(Formatting.None)}");
            }
        }
    }
}
