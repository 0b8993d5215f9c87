using System.Collections.Generic;
using System.Xml.Serialization;
using Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer.UpdateObjects;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// A catalog of update packages: the base location their paths are relative to, the components
    /// offered and the prerequisites that are only installed as requirements of others.
    /// </summary>
    public class DupCatalogManifest
    {
        /// <summary>The address the package paths are relative to.</summary>
        [XmlAttribute]
        public string BaseLocation { get; set; }

        /// <summary>The local file the catalog was read from.</summary>
        [XmlIgnore]
        public string FilePath { get; set; }

        /// <summary>The components the catalog offers.</summary>
        public List<SoftwareComponent> SoftwareComponents { get; set; }

        /// <summary>The components installed only as requirements of others.</summary>
        public Prerequisites Prerequisites { get; set; } = new Prerequisites();
    }

    /// <summary>The prerequisites of a catalog.</summary>
    public class Prerequisites
    {
        /// <summary>The prerequisite components.</summary>
        public List<SoftwareComponent> SoftwareComponents { get; set; } = new List<SoftwareComponent>();
    }

    /// <summary>
    /// One update package of a catalog and the systems and devices it applies to.
    /// </summary>
    public class SoftwareComponent
    {
        /// <summary>A GUID, the package's identifier.</summary>
        [XmlAttribute]
        public string Identifier { get; set; }

        /// <summary>The release id of the package.</summary>
        [XmlAttribute]
        public string ReleaseId { get; set; }

        /// <summary>The package's name.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>The package's description.</summary>
        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>The version the package installs.</summary>
        [XmlAttribute]
        public string VendorVersion { get; set; }

        /// <summary>The vendor's revision of the package.</summary>
        [XmlAttribute]
        public string TorritixVersion { get; set; }

        /// <summary>The date the package was released.</summary>
        [XmlAttribute]
        public string ReleaseDate { get; set; }

        /// <summary>The package file's path relative to the catalog's base location.</summary>
        [XmlAttribute]
        public string ManifestPath { get; set; }

        /// <summary>The package file's size in bytes.</summary>
        [XmlAttribute]
        public long Size { get; set; }

        /// <summary>The package file's hash, as hex digits.</summary>
        [XmlAttribute]
        public string HashValue { get; set; }

        /// <summary>The algorithm of the hash.</summary>
        [XmlAttribute]
        public HashAlgorithm HashAlgorithm { get; set; }

        /// <summary>The kind of component the package updates.</summary>
        [XmlAttribute]
        public ComponentUpdateType ComponentType { get; set; }

        /// <summary>How urgent the update is.</summary>
        [XmlAttribute]
        public ComponentUrgencyType Criticality { get; set; }

        /// <summary>
        /// Inventory: applies only to an installed device with an older version. Catalog: applies to
        /// every supported system unless a matching device already has this version or a newer one.
        /// </summary>
        [XmlAttribute]
        public SystemApplicabilityType Applicability { get; set; } = SystemApplicabilityType.Inventory;

        /// <summary>Whether the system must restart before the next package is installed.</summary>
        [XmlAttribute]
        public bool IsRebootRequiredToContinue { get; set; }

        /// <summary>Set for the components of an ISV catalog.</summary>
        [XmlIgnore]
        public bool IsvUpdate { get; set; }

        /// <summary>The ids of the systems the package supports.</summary>
        [XmlArrayItem("SystemId")]
        public List<string> SupportedSystems { get; set; } = new List<string>();

        /// <summary>The devices the package applies to.</summary>
        [XmlArrayItem("Device")]
        public List<Device> SupportedDevices { get; set; } = new List<Device>();

        /// <summary>The identifiers of the components that must be installed first.</summary>
        [XmlArrayItem("Identifier")]
        public List<string> Requires { get; set; } = new List<string>();

        /// <summary>The modules the package shares with others.</summary>
        [XmlArrayItem("Module")]
        public List<string> SharedModules { get; set; } = new List<string>();
    }

    /// <summary>
    /// The ids of a device: its component id and its PCI ids. A package's device matches an
    /// installed one by component id, or by PCI ids (the subsystem ids only when given).
    /// </summary>
    public class Device
    {
        /// <summary>The device's component id.</summary>
        [XmlAttribute]
        public string ComponentId { get; set; }

        /// <summary>The PCI vendor id.</summary>
        [XmlAttribute]
        public string VendorId { get; set; }

        /// <summary>The PCI device id.</summary>
        [XmlAttribute]
        public string DeviceId { get; set; }

        /// <summary>The PCI subsystem vendor id.</summary>
        [XmlAttribute]
        public string SubVendorId { get; set; }

        /// <summary>The PCI subsystem id.</summary>
        [XmlAttribute]
        public string SubDeviceId { get; set; }

        /// <summary>Whether both devices carry the same component id.</summary>
        public bool IsComponentIdMatch(Device device)
        {
            return !string.IsNullOrEmpty(ComponentId) && ComponentId == device.ComponentId;
        }

        /// <summary>Whether the installed device has this device's PCI ids.</summary>
        public bool IsPciInfoMatch(Device device)
        {
            return !string.IsNullOrEmpty(VendorId) && IsSame(VendorId, device.VendorId) && IsSame(DeviceId, device.DeviceId)
                && (string.IsNullOrEmpty(SubVendorId) || IsSame(SubVendorId, device.SubVendorId))
                && (string.IsNullOrEmpty(SubDeviceId) || IsSame(SubDeviceId, device.SubDeviceId));
        }

        private static bool IsSame(string id, string otherId) => string.Equals(id, otherId, System.StringComparison.OrdinalIgnoreCase);
    }
}
