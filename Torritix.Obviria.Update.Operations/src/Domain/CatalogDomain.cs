using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Torritix.Obviria.Configuration;
using Torritix.Obviria.ServiceShell.Configuration;
using Torritix.Obviria.Update.Operations.Domain.Models;
using Torritix.Obviria.Update.XmlModels;
using Torritix.Obviria.UserSettings.Configuration;

namespace Torritix.Obviria.Update.Operations.Domain
{
    /// <summary>
    /// Fetches the vendor's catalogs from the addresses in the settings into the catalog folder.
    /// </summary>
    internal static class CatalogDomain
    {
        /// <summary>
        /// Whether the settings name a PDK catalog of their own instead of the vendor's: another
        /// file than the vendor's catalog, wherever it is served from.
        /// </summary>
        public static bool IsCatalogRegistrySettingCustom => !string.Equals(Path.GetFileName(new Uri(ServiceCfg.Catalog.PdkCatalogUri).LocalPath), ServiceCfg.Catalog.PdkCatalogFileName, StringComparison.OrdinalIgnoreCase);

        public static string GetSystemCatalog(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return GetCatalog(ServiceCfg.Catalog.PdkCatalogUri, applicationName, proxy, cancellationToken);
        }

        public static string GetIsvCatalog(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return GetCatalog(ServiceCfg.Catalog.IsvCatalogUri, applicationName, proxy, cancellationToken);
        }

        public static string GetIndexCatalog(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return GetCatalog(ServiceCfg.Catalog.IndexCatalogUri, applicationName, proxy, cancellationToken);
        }

        public static string GetPrecedenceCatalog(string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            return GetCatalog(SettingsStore.Get(nameof(ServiceCfg.Catalog), "PrecedenceCatalogUri", PrecedenceCatalog.RemoteCabLocation), applicationName, proxy, cancellationToken);
        }

        public static CatalogInformation GetCatalogInformationFromSystemCatalog(string catalogPath)
        {
            return new CatalogInformation { BaseLocation = XmlSerialized.LoadFromFile<DupCatalogManifest>(catalogPath).BaseLocation };
        }

        /// <summary>
        /// Gets the systems that the index catalog lists for the vendor's PDK catalog, or null when
        /// it does not list that catalog.
        /// </summary>
        public static CatalogInformation GetCatalogInformationFromIndexCatalog(string indexCatalogPath, string applicationName, ProxyInfo proxy, CancellationToken cancellationToken, bool isIndexCatalogIn5Format)
        {
            CatalogIndexEntry pdkCatalog = XmlSerialized.LoadFromFile<CatalogIndex>(indexCatalogPath).Catalogs
                .FirstOrDefault(catalog => string.Equals(catalog.FileName, ServiceCfg.Catalog.PdkCatalogFileName, StringComparison.OrdinalIgnoreCase));
            return pdkCatalog == null ? null : new CatalogInformation { SystemIds = pdkCatalog.SystemIds };
        }

        /// <summary>
        /// Downloads a catalog into the catalog folder and gets its XML file: the file itself, or
        /// for a cabinet file the XML file of the same name it holds; null when either fails.
        /// </summary>
        private static string GetCatalog(string address, string applicationName, ProxyInfo proxy, CancellationToken cancellationToken)
        {
            var remote = new Uri(address);
            string folder = Settings.General.CatalogsPath.Value[0];
            string local = Path.Combine(folder, Path.GetFileName(remote.LocalPath));
            if (!RemoteFile.Download(applicationName, remote, local, proxy, cancellationToken))
            {
                return null;
            }

            if (!string.Equals(Path.GetExtension(local), ".cab", StringComparison.OrdinalIgnoreCase))
            {
                return local;
            }

            string xml = Path.ChangeExtension(local, ".xml");
            return RemoteFile.ExtractAllFilesFromCab(local, folder) && File.Exists(xml) ? xml : null;
        }
    }

    /// <summary>
    /// What one catalog tells: the base location of its packages, or the systems it supports.
    /// </summary>
    internal class CatalogInformation
    {
        public string BaseLocation { get; set; }

        public List<string> SystemIds { get; set; }

        /// <summary>Throws when the catalog's base location is not an absolute URI.</summary>
        public Uri BaseLocationUri => new Uri(BaseLocation);
    }
}
