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
        /// <summary>The address the package paths are relative to, without its scheme.</summary>
        [XmlAttribute]
        public string BaseLocation { get; set; }

        /// <summary>The driver packages of the catalog.</summary>
        public List<DriverPackage> DriverPackages { get; set; } = new List<DriverPackage>();

        /// <summary>
        /// Gets the first package that lists the inventory's system, or null when none does.
        /// </summary>
        public DriverPackage GetDriverPackageBySystem(Inventory inventory)
        {
            return DriverPackages.FirstOrDefault(package => package.SupportedSystems.Contains(inventory.SystemId));
        }
    }

    /// <summary>One driver package and the systems it is for.</summary>
    public class DriverPackage
    {
        /// <summary>The package file's address.</summary>
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>The release id of the package.</summary>
        [XmlAttribute]
        public string ReleaseID { get; set; }

        /// <summary>The package file's name.</summary>
        [XmlAttribute]
        public string DriverCabFileName { get; set; }

        /// <summary>The vendor's revision of the package.</summary>
        [XmlAttribute]
        public string TorritixVersion { get; set; }

        /// <summary>The date the package was released.</summary>
        [XmlAttribute]
        public string ReleaseDate { get; set; }

        /// <summary>The package file's size in bytes.</summary>
        [XmlAttribute]
        public long Size { get; set; }

        /// <summary>The package file's MD5 hash, as hex digits.</summary>
        [XmlAttribute]
        public string Md5HashValue { get; set; }

        /// <summary>The ids of the systems the package is for.</summary>
        [XmlArrayItem("SystemId")]
        public List<string> SupportedSystems { get; set; } = new List<string>();
    }
}
