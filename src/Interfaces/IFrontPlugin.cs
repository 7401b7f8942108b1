/*
 * Entry point that RunPlugin calls with the built container and a disposable group.
 */
using Autofac;
using System.Reactive.Disposables;

namespace Plugin.Sdk.Interfaces
{
    public interface IFrontPlugin
    {
        void Run(IContainer container, CompositeDisposable subscription);
    }
}
