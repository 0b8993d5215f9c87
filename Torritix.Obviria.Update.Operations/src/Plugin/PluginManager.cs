using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.Logger;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.UserSettings.Configuration;

namespace Torritix.Obviria.Update.Plugin
{
    /// <summary>
    /// Loads the plug-ins of one group: every type that implements IUpdatePlugin in the assemblies
    /// of the group's plug-in folder.
    /// </summary>
    internal class PluginManager
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(PluginManager));
        private readonly PluginGroup _group;
        private List<PluginHood> _pluginHoodList = new List<PluginHood>();
        private Task _loading = Task.FromResult(0);

        /// <summary>Creates the manager of the group's plug-ins; none is loaded until LoadAsync.</summary>
        public PluginManager(PluginGroup group)
        {
            _group = group;
        }

        /// <summary>
        /// Gets the plug-in folder of a group (setting Plugin/GlobalPluginPath or LocalPluginPath):
        /// the global plug-ins come with the service, the local ones with this machine.
        /// </summary>
        public static string GetPluginPath(PluginGroup group)
        {
            return SettingsStore.Get("Plugin", group + "PluginPath", Path.Combine(ServiceCfg.ApplicationData.RootPath, "Plugins", group.ToString()));
        }

        /// <summary>
        /// Gets the loaded plug-ins; waits for a load that is still running.
        /// </summary>
        public IEnumerable<PluginHood> PluginHoodList
        {
            get
            {
                _loading.Wait();
                return _pluginHoodList;
            }
        }

        /// <summary>Starts loading the plug-ins of the group's folder.</summary>
        public Task LoadAsync(CancellationToken cancellationToken)
        {
            return _loading = Task.Run(() => _pluginHoodList = Load(GetPluginPath(_group), cancellationToken));
        }

        /// <summary>Forgets the loaded plug-ins once the load has ended.</summary>
        public Task UnloadAsync()
        {
            return _loading.ContinueWith(loading => _pluginHoodList = new List<PluginHood>());
        }

        private static List<PluginHood> Load(string folder, CancellationToken cancellationToken)
        {
            var pluginHoodList = new List<PluginHood>();
            if (!Directory.Exists(folder))
            {
                return pluginHoodList;
            }

            foreach (string file in Directory.GetFiles(folder, "*.dll").TakeWhile(file => !cancellationToken.IsCancellationRequested))
            {
                try
                {
                    pluginHoodList.AddRange(Assembly.LoadFrom(file).GetTypes()
                        .Where(type => typeof(IUpdatePlugin).IsAssignableFrom(type) && !type.IsAbstract)
                        .Select(type => new PluginHood((IUpdatePlugin)Activator.CreateInstance(type))));
                }
                catch (Exception exception)
                {
                    Logger.Warn($"Cannot load the plug-ins of '{file}'", exception);
                }
            }

            Logger.Info($"Loaded [{pluginHoodList.Count}] plug-ins from '{folder}'");
            return pluginHoodList;
        }
    }

    /// <summary>
    /// A loaded plug-in with its context; its files go to a folder of its own under the plug-in
    /// download folder.
    /// </summary>
    public class PluginHood
    {
        /// <summary>Creates the plug-in's hood with its context.</summary>
        public PluginHood(IUpdatePlugin plugin)
        {
            Plugin = plugin;
            PluginContext = new PluginContext(Path.Combine(Settings.General.PluginDownloadPath, plugin.UniqueID.ToString()));
        }

        /// <summary>The plug-in.</summary>
        public IUpdatePlugin Plugin { get; }

        /// <summary>The context the host hands the plug-in.</summary>
        public PluginContext PluginContext { get; }
    }
}
