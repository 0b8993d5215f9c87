using System;
using System.Collections.Generic;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.Common;

namespace Torritix.Obviria.Update.Operations.Domain.Models
{
    /// <summary>
    /// What one check for updates works on: the catalog and inventory files and the rules that
    /// narrow the applicable updates.
    /// </summary>
    public class LegacyDcuConfig
    {
        public ClientCatalogType CatalogType { get; set; }

        public string InventoryFilePath { get; set; }

        /// <summary>When set, only the update with this release id is returned.</summary>
        public string SingleUpdateId { get; set; }

        /// <summary>When set, the black list of the precedence catalog is not applied.</summary>
        public bool IsCustomListsIgnored { get; set; }

        /// <summary>The component ids of the ISV-locked devices; their updates are marked locked.</summary>
        public List<string> IgnoredComponentIds { get; set; } = new List<string>();

        public int InstallDelayInDays { get; set; }

        public string IsvCatalogFilePath { get; set; }

        public string PdkCatalogFilePath { get; set; }

        public PrecedenceFlags PrecedenceFlags { get; set; }

        public string PrecedenceCatalogFilePath { get; set; }

        public Uri BaseLocationUri { get; set; }
    }
}
