using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Torritix.Obviria.Update.Operations;

namespace Torritix.Obviria.Update.XmlModels.ADR
{
    /// <summary>
    /// The driver pack catalog (DriverPackCatalog.xml): one driver package per group of systems,
    /// each at a path relative to the base location (given without its scheme).
    /// </summary>
    public class DriverLibraryCatalogManifest
    {
        [XmlAttribute]
        public string BaseLocation { get; set; }

        public List<DriverPackage> DriverPackages { get; set; } = new List<DriverPackage>();

        /// <summary>
        /// Gets the first package that lists the inventory's system, or null when none does.
        /// </summary>
        public DriverPackage GetDriverPackageBySystem(Inventory inventory)
        {
            return DriverPackages.FirstOrDefault(package => package.SupportedSystems.Contains(inventory.SystemId));
        }
    }

    public class DriverPackage
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public string ReleaseID { get; set; }

        [XmlAttribute]
        public string DriverCabFileName { get; set; }

        [XmlAttribute]
        public string TorritixVersion { get; set; }

        [XmlAttribute]
        public string ReleaseDate { get; set; }

        [XmlAttribute]
        public long Size { get; set; }

        [XmlAttribute]
        public string Md5HashValue { get; set; }

        [XmlArrayItem("SystemId")]
        public List<string> SupportedSystems { get; set; } = new List<string>();
    }
}
