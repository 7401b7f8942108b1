/*
 * Contract for getting, reloading and saving a config, with Changed emitting each saved value.
 */
using System;

namespace Plugin.Sdk.Interfaces
{
    public interface IConfigurationService<TConfig>
        where TConfig : class
    {
        IObservable<TConfig> Changed { get; }
        TConfig Get();
        TConfig Load();
        void Save(TConfig config);
    }
}
