using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// The index catalog: the catalogs of the vendor and the systems each of them supports.
    /// </summary>
    public class CatalogIndex
    {
        public List<CatalogIndexEntry> Catalogs { get; set; } = new List<CatalogIndexEntry>();
    }

    public class CatalogIndexEntry
    {
        /// <summary>The catalog's file name, as in its address.</summary>
        [XmlAttribute]
        public string FileName { get; set; }

        [XmlArrayItem("SystemId")]
        public List<string> SystemIds { get; set; } = new List<string>();
    }
}
