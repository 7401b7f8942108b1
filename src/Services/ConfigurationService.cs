/*
 * Base class for a file-backed configuration of type TConfig that is cached for ten minutes and
 * published through a Changed stream. Get goes through the cache into Load. Load takes the backup
 * copy if it is at least as new as the main file, otherwise the main file in the terminal's
 * configs directory, otherwise a base file beside the assembly, otherwise the default, and saves
 * whenever it falls back. Save writes the main and backup files, evicts the cache entry and
 * publishes the value. Subclasses supply file names and the default, and may replace XML with
 * another format.
 */
using Plugin.Sdk.Extensions;
using LazyCache;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Models;
using System;
using System.IO;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Text;
using Microsoft.Extensions.Caching.Memory;
using System.Reflection;

namespace Plugin.Sdk.Services
{
    public abstract class ConfigurationService<TConfig> : IConfigurationService<TConfig>, IDisposable
        where TConfig : class
    {
        private readonly Subject<TConfig> _changed;
        private readonly GeneralTerminalInfo _generalTerminal;
        private readonly IAppCache _appCache;
        /// <summary>
        /// Holds the hash of the config last returned by Get and starts at 0.
        /// </summary>
        private int _lastConfigHashCode;

        protected readonly Serilog.ILogger _logger;

        protected abstract string BaseConfigFileName { get; }
        protected abstract string ConfigFileName { get; }
        protected abstract TConfig GetDefaultConfig();

        protected ConfigurationService(GeneralTerminalInfo generalTerminal, IAppCache appCache, Serilog.ILogger logger)
        {
            _generalTerminal = generalTerminal;
            _appCache = appCache;
            _logger = logger;
            _changed = new Subject<TConfig>();
        }

        public IObservable<TConfig> Changed => _changed.AsObservable();

        public TConfig Get()
        {
            var memoryCacheEntryOptions = new MemoryCacheEntryOptions
            {
                AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(10)
            };
            // Entries are keyed by ConfigFileName and expire ten minutes after being added, so
            // edits made outside Save are seen only after that window.
            var config = _appCache.GetOrAdd(ConfigFileName, Load, memoryCacheEntryOptions);
            var hashCode = config.GetHashCode();
            // Changed fires only when the hash differs from the previous Get; unless TConfig
            // overrides GetHashCode, each newly loaded object counts as a change even if its
            // contents match.
            if (hashCode == _lastConfigHashCode) return config;

            _changed.OnNext(config);
            _lastConfigHashCode = hashCode;

            return config;
        }

        public virtual TConfig Load()
        {
            var config = GetDefaultConfig();
            try
            {
                string path = null;
                try
                {
                    path = GetBackupConfigFilePath();
                    // A missing main file reports a last-write time earlier than any real file, so
                    // an existing backup wins then; otherwise the backup is used only when it is
                    // at least as new as the main file. Errors here are logged, and the main file
                    // is tried next.
                    if (File.Exists(path) && File.GetLastWriteTimeUtc(path) >= File.GetLastWriteTimeUtc(GetConfigFilePath()))
                        return config = GetConfigAsObject(File.ReadAllText(path));
                }
                catch (Exception ex)
                {
                    _logger?.Error(ex, ex.Message);
                }
                path = GetConfigFilePath();
                if (File.Exists(path))
                    return config = GetConfigAsObject(File.ReadAllText(path));
                // A base file is copied into the configs directory and the backup location through
                // Save; when no file exists at all, the default is saved the same way.
                path = GetBaseConfigFilePath();
                if (File.Exists(path))
                {
                    config = GetConfigAsObject(File.ReadAllText(path));
                    Save(config);
                    return config;
                }

                Save(config);

                return config;
            }
            catch (Exception ex)
            {
                // Any read, parse or save failure returns whatever config holds at that point,
                // which is the default unless a file was already parsed.
                _logger?.Error(ex, ex.Message);
                return config;
            }
            finally
            {
                _logger?.Information("Загружена локальная конфигурация {Name}: {@Config}", ConfigFileName, config);
            }
        }

        public virtual void Save(TConfig config)
        {
            try
            {
                // The main file is written first and a failure there is rethrown; a failed backup
                // write is only logged, so the save still counts.
                File.WriteAllText(GetConfigFilePath(), GetConfigAsString(config), Encoding.UTF8);
                try
                {
                    File.WriteAllText(GetBackupConfigFilePath(), GetConfigAsString(config), Encoding.UTF8);
                }
                catch(Exception ex)
                {
                    _logger.Information(ex, "An error occurred while saving the backup config: {ErrorMessage}", ex.Message);
                }

                // Removing the cache entry makes the next Get reload from disk.
                _appCache.Remove(ConfigFileName);
                _logger?.Information("Локальная конфигурация {Name} сохранена: {@Config}", ConfigFileName, config);
                _changed.OnNext(config);
            }
            catch (Exception ex)
            {
                _logger.Information(ex, "An error occurred while saving the config: {ErrorMessage}", ex.Message);
                throw;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _changed.Dispose();
        }

        protected virtual string GetConfigAsString(TConfig config) => config.ToXml();
        protected virtual TConfig GetConfigAsObject(string config) => config.GetObjectFromXml<TConfig>();
        protected virtual string GetBaseConfigFilePath()
            => Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), BaseConfigFileName);
        protected virtual string GetConfigFilePath()
            => Path.Combine(_generalTerminal.ConfigsDirectoryPath, ConfigFileName);
        protected virtual string GetBackupConfigFilePath()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string backupFileFolders = Path.Combine(folderPath, "VersionControl", "UpdateSystem", "backup", "plugins");
            // The backup path is the common application data folder plus the fixed subfolders,
            // then the last folder name of ConfigsDirectoryPath, then ConfigFileName.
            string directory = new DirectoryInfo(_generalTerminal.ConfigsDirectoryPath).Name;
            string backupConfigFilePath = Path.Combine(backupFileFolders, directory, ConfigFileName);
            _logger.Information("GetBackupConfigFilePath: " + backupConfigFilePath);
            return backupConfigFilePath;
        }
    }
}
