using System;
using System.Collections.Generic;
using Torritix.Obviria.Configuration;

namespace Torritix.Obviria.Update.Operations.Domain
{
    /// <summary>
    /// The ISV locks (the devices whose ISV driver other updates must not replace, by component id
    /// and name) and the remembered installs, kept as JSON in the settings.
    /// </summary>
    internal static class IgnoreList
    {
        private const string Section = nameof(IgnoreList);

        private const string InstalledUpdates = nameof(InstalledUpdates);

        public static List<ISVComponent> IsvLocks => Read<List<ISVComponent>>(nameof(IsvLocks)) ?? new List<ISVComponent>();

        /// <summary>
        /// Locks a device; a lock with the same id is replaced.
        /// </summary>
        public static void AddIsvLock(string id, string name)
        {
            List<ISVComponent> isvLocks = IsvLocks;
            isvLocks.RemoveAll(isvLock => isvLock.Id == id);
            isvLocks.Add(new ISVComponent(id, name));
            Write(nameof(IsvLocks), isvLocks);
        }

        public static void RemoveIsvLock(string id)
        {
            List<ISVComponent> isvLocks = IsvLocks;
            isvLocks.RemoveAll(isvLock => isvLock.Id == id);
            Write(nameof(IsvLocks), isvLocks);
        }

        public static void RemoveAllIsvLocks()
        {
            Write(nameof(IsvLocks), new List<ISVComponent>());
        }

        /// <summary>
        /// Gets the release ids of the updates remembered as installed.
        /// </summary>
        public static List<string> InstalledReleaseIds => new List<string>((Read<Dictionary<string, DateTime>>(InstalledUpdates) ?? new Dictionary<string, DateTime>()).Keys);

        /// <summary>
        /// Remembers when an update was installed.
        /// </summary>
        public static void RememberInstalledUpdate(string releaseId, bool isInstalled, DateTime dateTime)
        {
            Dictionary<string, DateTime> installedUpdates = Read<Dictionary<string, DateTime>>(InstalledUpdates) ?? new Dictionary<string, DateTime>();
            installedUpdates[releaseId] = dateTime;
            Write(InstalledUpdates, installedUpdates);
        }

        private static T Read<T>(string name) where T : class
        {
            string json = SettingsStore.Get(Section, name, string.Empty);
            return json.Length == 0 ? null : Updates.DeserializeJson<T>(json);
        }

        private static void Write<T>(string name, T value)
        {
            SettingsStore.Set(Section, name, Updates.SerializeJson<T>(value));
        }
    }
}
