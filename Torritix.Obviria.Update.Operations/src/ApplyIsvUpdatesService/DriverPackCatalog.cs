using Torritix.Obviria.Configuration;
using Torritix.Obviria.ServiceShell.Configuration;

namespace Torritix.Obviria.Update.Operations.ApplyIsvUpdatesService
{
    /// <summary>
    /// Where the driver installs of driver restore find the driver pack catalog: the setting
    /// Catalog/DriverPackCatalogUri, read on every use.
    /// </summary>
    internal static class DriverPackCatalog
    {
        public static string Location(string defaultLocation)
        {
            return SettingsStore.Get(nameof(ServiceCfg.Catalog), "DriverPackCatalogUri", defaultLocation);
        }
    }
}
