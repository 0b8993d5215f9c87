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
            public static ConfigValue<string> RootPath
            {
                get => SettingsStore.Get(Section, nameof(RootPath), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Torritix", "Update"));
                set => SettingsStore.Set(Section, nameof(RootPath), (string)value);
            }

            public static ConfigValue<string> TempPath => SettingsStore.Get(Section, nameof(TempPath), Path.Combine(RootPath, "Temp"));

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

            public static ConfigValue<AutoUpdateState> CurrentUpdateState
            {
                get => SettingsStore.Get(Section, nameof(CurrentUpdateState), AutoUpdateState.Idle);
                set => SettingsStore.Set(Section, nameof(CurrentUpdateState), (AutoUpdateState)value);
            }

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

        public static class DemoMode
        {
            public static ConfigValue<bool> IsEnabled => SettingsStore.Get(nameof(DemoMode), nameof(IsEnabled), false);
        }

        public static class Eventing
        {
            /// <summary>Gets or sets the last BIOS update, as JSON, kept for telemetry.</summary>
            public static ConfigValue<string> BiosUpdatedInfo
            {
                get => SettingsStore.Get(nameof(Eventing), nameof(BiosUpdatedInfo), string.Empty);
                set => SettingsStore.Set(nameof(Eventing), nameof(BiosUpdatedInfo), (string)value);
            }
        }

        public static class Applicability
        {
            /// <summary>Gets how many seconds the applicability cache stays valid.</summary>
            public static ConfigValue<int> CacheTimeoutPeriod => SettingsStore.Get(nameof(Applicability), nameof(CacheTimeoutPeriod), 3600);
        }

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
            public const string PdkCatalogFileName = "CatalogPC.cab";

            public static ConfigValue<string> PdkCatalogUri => SettingsStore.Get(Section, nameof(PdkCatalogUri), "https://downloads.vendor.example/catalog/" + PdkCatalogFileName);

            public static ConfigValue<string> IsvCatalogUri => SettingsStore.Get(Section, nameof(IsvCatalogUri), "https://downloads.vendor.example/catalog/CatalogIsv.cab");

            public static ConfigValue<string> IndexCatalogUri => SettingsStore.Get(Section, nameof(IndexCatalogUri), "https://downloads.vendor.example/catalog/CatalogIndexPC.cab");

            public static ConfigValue<string> InventoryCollectorUri => SettingsStore.Get(Section, nameof(InventoryCollectorUri), "https://downloads.vendor.example/catalog/InvColPC.exe");
        }
    }
}
