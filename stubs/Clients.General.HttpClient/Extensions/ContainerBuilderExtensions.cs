// Stand-in for the maker's Clients.General.HttpClient: registers HTTP clients made with the given options.
using System;
using Autofac;

namespace Clients.General.HttpClient.Extensions
{
    public static class ContainerBuilderExtensions
    {
        public static ContainerBuilder AddHttpClientFabric(this ContainerBuilder builder, Action<HttpClientFabricOptions> configure)
        {
            var options = new HttpClientFabricOptions();
            configure(options);
            builder.Register(ctx => new System.Net.Http.HttpClient { Timeout = options.Timeout }).AsSelf();
            return builder;
        }
    }
}
