using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// The index catalog: the catalogs of the vendor and the systems each of them supports.
    /// </summary>
    public class CatalogIndex
    {
        /// <summary>The catalogs the index lists.</summary>
        public List<CatalogIndexEntry> Catalogs { get; set; } = new List<CatalogIndexEntry>();
    }

    /// <summary>One catalog of the index and the systems it supports.</summary>
    public class CatalogIndexEntry
    {
        /// <summary>The catalog's file name, as in its address.</summary>
        [XmlAttribute]
        public string FileName { get; set; }

        /// <summary>The ids of the systems the catalog supports.</summary>
        [XmlArrayItem("SystemId")]
        public List<string> SystemIds { get; set; } = new List<string>();
    }
}
