namespace Torritix.Obviria.ServiceShell.Configuration
{
    using System;
    using System.IO;
    using Torritix.Obviria.Configuration;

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
    }
}
