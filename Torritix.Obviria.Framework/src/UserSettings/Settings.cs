namespace Torritix.Obviria.UserSettings.Configuration
{
    using System.IO;
    using Torritix.Obviria.Configuration;
    using Torritix.Obviria.UserSettings.Configuration.Constants;
    using Torritix.Obviria.ServiceShell.Configuration;

    /// <summary>The user's settings, each read from and written to the settings file with its default in code.</summary>
    public static class Settings
    {
        private static string Root => ServiceCfg.ApplicationData.RootPath;

        /// <summary>The general settings.</summary>
        public static class General
        {
            private const string Section = nameof(General);

            /// <summary>Gets whether the demo packages replace the real ones (as in demo mode).</summary>
            public static ConfigValue<bool> TestMode => SettingsStore.Get(Section, nameof(TestMode), false);

            /// <summary>Gets the user's telemetry consent, which applies when the client does not give its own.</summary>
            public static ConfigValue<bool> UserConsent => SettingsStore.Get(Section, nameof(UserConsent), false);

            /// <summary>Gets the folder that holds the telemetry events until they are sent.</summary>
            public static ConfigValue<string> TelemetryHoldingDirectory => SettingsStore.Get(Section, nameof(TelemetryHoldingDirectory), Path.Combine(Root, "Telemetry"));

            /// <summary>Gets the BIOS password handed to BIOS updates, empty when none is set.</summary>
            public static ConfigValue<string> BIOSPassword => SettingsStore.Get(Section, nameof(BIOSPassword), string.Empty);

            /// <summary>Gets the folder the update packages are downloaded to.</summary>
            public static ConfigValue<string> DownloadPath => SettingsStore.Get(Section, nameof(DownloadPath), Path.Combine(Root, "Downloads"));

            /// <summary>Gets the folder the plug-ins' files are downloaded to.</summary>
            public static ConfigValue<string> PluginDownloadPath => SettingsStore.Get(Section, nameof(PluginDownloadPath), Path.Combine(Root, "PluginDownloads"));

            /// <summary>Gets the folders of the downloaded catalogs; the first one is used.</summary>
            public static ConfigValue<string[]> CatalogsPath => SettingsStore.Get(Section, nameof(CatalogsPath), new[] { Path.Combine(Root, "Catalogs") });
        }

        /// <summary>The settings of scheduled work.</summary>
        public static class Schedule
        {
            /// <summary>Gets how long to wait before a reboot that the user consented to.</summary>
            public static ConfigValue<RebootWaitOption> RebootWait => SettingsStore.Get(nameof(Schedule), nameof(RebootWait), RebootWaitOption.NoWait);
        }

        /// <summary>The driver restore.</summary>
        public static class AdvancedDriverRestore
        {
            /// <summary>Gets or sets whether the next driver restore may run; it is cleared once it ran.</summary>
            public static ConfigValue<bool> IsAdvancedDriverRestoreEnabled
            {
                get => SettingsStore.Get(nameof(AdvancedDriverRestore), nameof(IsAdvancedDriverRestoreEnabled), false);
                set => SettingsStore.Set(nameof(AdvancedDriverRestore), nameof(IsAdvancedDriverRestoreEnabled), (bool)value);
            }
        }
    }
}

namespace Torritix.Obviria.UserSettings.Configuration.Constants
{
    /// <summary>How long to wait before a reboot; the values are minutes (a stored number of minutes reads as that value).</summary>
    public enum RebootWaitOption
    {
        NoWait = 0,
    }
}
