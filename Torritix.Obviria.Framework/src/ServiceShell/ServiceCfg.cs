namespace Torritix.Obviria.ServiceShell.Configuration
{
    using System;
    using System.IO;
    using Torritix.Obviria.Configuration;
    using Torritix.Obviria.ServiceShell.Notifications;
    using Torritix.Obviria.Update;

    /// <summary>The service's settings, each read from and written to the settings file with its default in code.</summary>
    public static class ServiceCfg
    {
        /// <summary>Where the service keeps its data.</summary>
        public static class ApplicationData
        {
            private const string Section = nameof(ApplicationData);

            /// <summary>Gets the data root; every other path defaults under it.</summary>
            public static ConfigValue<string> RootPath => SettingsStore.Get(Section, nameof(RootPath), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torritix", "Update"));

            /// <summary>Gets the folder of the service's temporary files.</summary>
            public static ConfigValue<string> TempPath => SettingsStore.Get(Section, nameof(TempPath), Path.Combine(RootPath, "Temp"));

            /// <summary>Gets the folder of the service's logs.</summary>
            public static ConfigValue<string> LogPath => SettingsStore.Get(Section, nameof(LogPath), Path.Combine(RootPath, "Logs"));
        }

        /// <summary>The updates that wait for the next start of the service.</summary>
        public static class PendingUpdates
        {
            private const string Section = nameof(PendingUpdates);

            /// <summary>Gets or sets the packages that wait for installation (JSON), empty when none wait.</summary>
            public static ConfigValue<string> PendingInstallPackages
            {
                get => SettingsStore.Get(Section, nameof(PendingInstallPackages), string.Empty);
                set => SettingsStore.Set(Section, nameof(PendingInstallPackages), (string)value);
            }

            /// <summary>Gets how many seconds after a self update the pending updates are processed.</summary>
            public static ConfigValue<int> PendingSelfUpdateTimeOutSeconds => SettingsStore.Get(Section, nameof(PendingSelfUpdateTimeOutSeconds), 120);
        }

        /// <summary>The scheduler of the service's own events (reboots, pending updates).</summary>
        public static class UpdateScheduler
        {
            private const string Section = nameof(UpdateScheduler);

            /// <summary>The state of the automatic update.</summary>
            public enum AutoUpdateState
            {
                Idle,
            }

            /// <summary>Gets the application in whose name the service schedules its own events.</summary>
            public static ApplicationInfo AppInfo { get; } = new ApplicationInfo("Torritix Update Scheduler", typeof(ServiceCfg).Assembly.GetName().Version.ToString());

            /// <summary>Gets or sets the state of the automatic update.</summary>
            public static ConfigValue<AutoUpdateState> CurrentUpdateState
            {
                get => SettingsStore.Get(Section, nameof(CurrentUpdateState), AutoUpdateState.Idle);
                set => SettingsStore.Set(Section, nameof(CurrentUpdateState), (AutoUpdateState)value);
            }

            /// <summary>Gets or sets whether the service started its own update.</summary>
            public static ConfigValue<bool> SelfUpdateTriggered
            {
                get => SettingsStore.Get(Section, nameof(SelfUpdateTriggered), false);
                set => SettingsStore.Set(Section, nameof(SelfUpdateTriggered), (bool)value);
            }

            /// <summary>Gets the file in which the scheduler keeps its events.</summary>
            public static ConfigValue<string> SchedulerStorageFullPath => SettingsStore.Get(Section, nameof(SchedulerStorageFullPath), Path.Combine(ApplicationData.RootPath, "Scheduler", "Schedule.xml"));

            /// <summary>Gets or sets the notification that could not be delivered to the client application.</summary>
            public static ConfigValue<NotificationType> PendingNotification
            {
                get => SettingsStore.Get(Section, nameof(PendingNotification), NotificationType.NotDefined);
                set => SettingsStore.Set(Section, nameof(PendingNotification), (NotificationType)value);
            }
        }

        /// <summary>The demo mode, in which the service installs its demo packages.</summary>
        public static class DemoMode
        {
            /// <summary>Gets whether the demo mode is on.</summary>
            public static ConfigValue<bool> IsEnabled => SettingsStore.Get(nameof(DemoMode), nameof(IsEnabled), false);
        }

        /// <summary>What the service keeps for telemetry.</summary>
        public static class Eventing
        {
            /// <summary>Gets or sets the last BIOS update, as JSON, kept for telemetry.</summary>
            public static ConfigValue<string> BiosUpdatedInfo
            {
                get => SettingsStore.Get(nameof(Eventing), nameof(BiosUpdatedInfo), string.Empty);
                set => SettingsStore.Set(nameof(Eventing), nameof(BiosUpdatedInfo), (string)value);
            }
        }

        /// <summary>The applicability check.</summary>
        public static class Applicability
        {
            /// <summary>Gets how many seconds the applicability cache stays valid.</summary>
            public static ConfigValue<int> CacheTimeoutPeriod => SettingsStore.Get(nameof(Applicability), nameof(CacheTimeoutPeriod), 3600);
        }

        /// <summary>The update settings of the service.</summary>
        public static class Settings
        {
            /// <summary>Gets or sets the days an update waits after its release; -1 means unset.</summary>
            public static ConfigValue<int> InstallDelayInDays
            {
                get => SettingsStore.Get(nameof(Settings), nameof(InstallDelayInDays), -1);
                set => SettingsStore.Set(nameof(Settings), nameof(InstallDelayInDays), (int)value);
            }
        }

        /// <summary>The addresses of the vendor's catalogs and inventory collector.</summary>
        public static class Catalog
        {
            private const string Section = nameof(Catalog);

            /// <summary>The file name of the vendor's PDK catalog, which a mirror of the vendor's site keeps.</summary>
            public const string PdkCatalogFileName = "Catalog.cab";

            /// <summary>Gets the address of the PDK catalog.</summary>
            public static ConfigValue<string> PdkCatalogUri => SettingsStore.Get(Section, nameof(PdkCatalogUri), "https://downloads.vendor.example/catalog/" + PdkCatalogFileName);

            /// <summary>Gets the address of the ISV catalog.</summary>
            public static ConfigValue<string> IsvCatalogUri => SettingsStore.Get(Section, nameof(IsvCatalogUri), "https://downloads.vendor.example/catalog/CatalogIsv.cab");

            /// <summary>Gets the address of the index catalog.</summary>
            public static ConfigValue<string> IndexCatalogUri => SettingsStore.Get(Section, nameof(IndexCatalogUri), "https://downloads.vendor.example/catalog/CatalogIndex.cab");

            /// <summary>Gets the address of the inventory collector.</summary>
            public static ConfigValue<string> InventoryCollectorUri => SettingsStore.Get(Section, nameof(InventoryCollectorUri), "https://downloads.vendor.example/catalog/InventoryCollector.exe");
        }
    }
}
