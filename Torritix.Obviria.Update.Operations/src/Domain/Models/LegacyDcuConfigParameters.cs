using System;

namespace Torritix.Obviria.Update.Operations.Domain.Models
{
    /// <summary>
    /// The caller's part of a check for updates: the inventory file, an own catalog (a local path
    /// or file URI, or null for the vendor's) and whether the custom lists are ignored.
    /// </summary>
    public class LegacyDcuConfigParameters
    {
        public LegacyDcuConfigParameters(string inventoryFile, Uri catalogUri, string systemId, bool ignoreCustomLists)
        {
            InventoryFilePath = inventoryFile;
            ClientCatalogUri = catalogUri;
            IsCustomListsIgnored = ignoreCustomLists;
        }

        public string InventoryFilePath { get; }

        public Uri ClientCatalogUri { get; }

        public bool IsCustomListsIgnored { get; }

        /// <summary>No caller names a release to force, so this stays null.</summary>
        public string ForceUpdateReleaseId { get; }
    }
}
