/*
 * Extension methods that fill an Autofac ContainerBuilder for a plugin and return the same builder
 * so calls can be chained. They cover convention-based registration of an assembly's service
 * classes, an HTTP client factory with a one-minute timeout, the terminal service stack with its
 * configuration and authentication options, and the local monitoring agent clients. The terminal
 * service configuration and the authentication options are built inside registration lambdas. So
 * GeneralTerminalInfo, IGeneralConstantsService and IDeviceService must be registered by the time
 * those are resolved, not when these methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Clients.General.HttpClient.Extensions;
using Clients.Keycloak;
using Clients.Keycloak.Models;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using TerminalMonitoring.Sdk.Interfaces;
using TerminalMonitoring.Sdk.Models;
using TerminalMonitoring.Sdk.Services;
using TerminalService.Sdk.Clients;
using TerminalService.Sdk.Interfaces;
using TerminalService.Sdk.Models;
using TerminalService.Sdk.RabbitMQ;
using TerminalService.Sdk.Services;
using DeviceService = TerminalService.Sdk.Services.DeviceService;

namespace Plugin.Sdk.Extensions.Builder
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder RegisterServices(this ContainerBuilder builder, Assembly assembly)
        {
            // Only exported, concrete classes whose names end in "Service" are considered;
            // anything else in the assembly is left unregistered here.
            var types = assembly.GetExportedTypes().Where(type => type.Name.EndsWith("Service") && !type.IsAbstract && !type.IsInterface);
            foreach (var serviceType in types)
            {
                // Interface matching is by exact name, so FooService is exposed as IFooService; a
                // generic interface carries a backtick suffix in its Name and never matches.
                var interfaceType = serviceType.GetInterfaces().FirstOrDefault(type => type.Name == "I" + serviceType.Name);
                if (interfaceType != null)
                {
                    // No lifetime is given, so Autofac's default applies and each resolve creates
                    // a new instance.
                    builder.RegisterType(serviceType).As(interfaceType);
                }
                else
                {
                    // Only the direct base type is checked. For a generic base, Name includes the
                    // arity suffix: a class deriving from RemoteConfigurationService<MyConfig> has
                    // base Name "RemoteConfigurationService`1", which StartsWith matches. The
                    // class is then registered as that closed generic type and as a singleton, so
                    // every consumer shares one instance and its Changed stream. A class with
                    // neither a matching interface nor one of these bases is not registered.
                    var baseType = serviceType.BaseType;
                    if (baseType != null && baseType.Name.StartsWith("ConfigurationService"))
                        builder.RegisterType(serviceType).As(baseType).SingleInstance();
                    if (baseType != null && baseType.Name.StartsWith("RemoteConfigurationService"))
                        builder.RegisterType(serviceType).As(baseType).SingleInstance();
                }
            }
            return builder;
        }

        public static ContainerBuilder RegisterHttpClientFabric(this ContainerBuilder builder)
        {
            builder.AddHttpClientFabric(conf =>
            {
                conf.Timeout = TimeSpan.FromMinutes(1);
            });
            return builder;
        }

        public static ContainerBuilder RegisterTerminalServiceComponents(this ContainerBuilder builder, Func<IComponentContext, Dictionary<string, string>> getTags)
        {
            builder.Register(ctx =>
                {
                    var generalTerminal = ctx.Resolve<GeneralTerminalInfo>();
                    var settings = ctx.Resolve<IGeneralConstantsService>();
                    var deviceGuid = ctx.Resolve<IDeviceService>().TryGetDeviceGuid();

                    // When TryGetDeviceGuid yields Guid.Empty, the terminal id is used as the
                    // device id instead.
                    if (deviceGuid == Guid.Empty)
                        deviceGuid = generalTerminal.TerminalId;

                    // The version value joins release version and type with a hyphen under the key
                    // App.{ComponentKey}.Version; for example, "1.4.2" and "dev" give "1.4.2-dev".
                    var attributes =
                        new Dictionary<string, object>
                        {
                            {"Iiko.Terminal.Id", generalTerminal.TerminalId},
                            {"Iiko.Terminal.Name", generalTerminal.TerminalName},
                            {"Iiko.Terminal.Group.Id", generalTerminal.TerminalsGroupId},
                            {"Iiko.Terminal.Group.Name", generalTerminal.TerminalsGroupName},
                            {"Iiko.Terminal.FrontVersion", generalTerminal.FrontVersion},
                            {"Iiko.Terminal.ConfigsDirectoryPath", generalTerminal.ConfigsDirectoryPath},
                            {"Iiko.Restaurant.Name", generalTerminal.RestaurantName},
                            {"Iiko.Restaurant.CompanyName", generalTerminal.CompanyName},
                            {$"App.{settings.ComponentKey}.Version", settings.ReleaseVersion + "-" + settings.ReleaseType},
                        };

                    var tags = getTags(ctx);
                    // Tags are added with Dictionary.Add, so a tag whose key equals one of the
                    // fixed attribute keys makes resolution throw an ArgumentException.
                    foreach (var tag in tags)
                        attributes.Add(tag.Key, tag.Value);

                    // This registration has no lifetime setting, so the configuration is rebuilt
                    // on every resolve.
                    return new TerminalServiceConfiguration
                    {
                        Attributes = attributes,
                        ComponentKey = settings.ComponentKey,
                        DeviceGuid = deviceGuid,
                        UseDefaultAttributes = false,
                        Server = settings.ReleaseType == "dev" ? "http://203.0.113.10:5341" : "http://203.0.113.10:5341",
                    };
                })
                .As<ITerminalServiceConfiguration>();
            builder.RegisterType<KeycloakAuthClient>().As<IKeycloakAuthClient>();
            builder.Register(ctx =>
                {
                    var settings = ctx.Resolve<IGeneralConstantsService>();
                    // The options authenticate against the master realm, using the component key
                    // as login and the component token as password.
                    return new KeycloakClientOptions
                    {
                        Server = settings.ReleaseType == "dev" ? "https://203.0.113.10:6452" : "https://203.0.113.10:6452",
                        Realm = "master",
                        Login = settings.ComponentKey,
                        Password = settings.ComponentToken
                    };
                })
                .AsSelf();
            // The terminal service is a singleton, unlike the clients registered beside it, which
            // get a new instance per resolve.
            builder.RegisterType<TerminalService.Sdk.Services.TerminalService>().As<ITerminalService>().SingleInstance();
            builder.RegisterType<DeviceService>().As<IDeviceService>();
            builder.RegisterType<FileSystemService>().As<IFileSystemService>();
            builder.RegisterType<TerminalClient>().As<ITerminalClient>();
            builder.RegisterType<LocationClient>().As<ILocationClient>();
            builder.RegisterModule(new RabbitMQClientModule());

            return builder;
        }

        public static ContainerBuilder RegisterTerminalMonitoringComponents(this ContainerBuilder builder)
        {
            builder.Register(ctx =>
                {
                    return new LocalAgentConfiguration
                    {
                        Server = "http://localhost:60537",
                    };
                })
                .AsSelf();
            builder.RegisterType<MonitoringAgentClient>().As<IMonitoringAgentClient>();
            // Both processing services are singletons, so each is shared by every component that
            // resolves it.
            builder.RegisterType<RequestItemProcessingService>().As<IRequestItemProcessingService>().SingleInstance();
            builder.RegisterType<DiagnosticItemProcessingService>().As<IDiagnosticItemProcessingService>().SingleInstance();

            return builder;
        }
    }
}
