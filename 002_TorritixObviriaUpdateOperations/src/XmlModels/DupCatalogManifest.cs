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
        [XmlAttribute]
        public string BaseLocation { get; set; }

        [XmlIgnore]
        public string FilePath { get; set; }

        public List<SoftwareComponent> SoftwareComponents { get; set; }

        public Prerequisites Prerequisites { get; set; } = new Prerequisites();
    }

    public class Prerequisites
    {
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

        [XmlAttribute]
        public string ReleaseId { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string VendorVersion { get; set; }

        [XmlAttribute]
        public string TorritixVersion { get; set; }

        [XmlAttribute]
        public string ReleaseDate { get; set; }

        /// <summary>The package file's path relative to the catalog's base location.</summary>
        [XmlAttribute]
        public string ManifestPath { get; set; }

        [XmlAttribute]
        public long Size { get; set; }

        [XmlAttribute]
        public string HashValue { get; set; }

        [XmlAttribute]
        public HashAlgorithm HashAlgorithm { get; set; }

        [XmlAttribute]
        public ComponentUpdateType ComponentType { get; set; }

        [XmlAttribute]
        public ComponentUrgencyType Criticality { get; set; }

        /// <summary>
        /// Inventory: applies only to an installed device with an older version. Catalog: applies to
        /// every supported system unless a matching device already has this version or a newer one.
        /// </summary>
        [XmlAttribute]
        public SystemApplicabilityType Applicability { get; set; } = SystemApplicabilityType.Inventory;

        [XmlAttribute]
        public bool IsRebootRequiredToContinue { get; set; }

        /// <summary>Set for the components of an ISV catalog.</summary>
        [XmlIgnore]
        public bool IsvUpdate { get; set; }

        [XmlArrayItem("SystemId")]
        public List<string> SupportedSystems { get; set; } = new List<string>();

        [XmlArrayItem("Device")]
        public List<Device> SupportedDevices { get; set; } = new List<Device>();

        /// <summary>The identifiers of the components that must be installed first.</summary>
        [XmlArrayItem("Identifier")]
        public List<string> Requires { get; set; } = new List<string>();

        [XmlArrayItem("Module")]
        public List<string> SharedModules { get; set; } = new List<string>();
    }

    /// <summary>
    /// The ids of a device: its component id and its PCI ids. A package's device matches an
    /// installed one by component id, or by PCI ids (the subsystem ids only when given).
    /// </summary>
    public class Device
    {
        [XmlAttribute]
        public string ComponentId { get; set; }

        [XmlAttribute]
        public string VendorId { get; set; }

        [XmlAttribute]
        public string DeviceId { get; set; }

        [XmlAttribute]
        public string SubVendorId { get; set; }

        [XmlAttribute]
        public string SubDeviceId { get; set; }

        public bool IsComponentIdMatch(Device device)
        {
            return !string.IsNullOrEmpty(ComponentId) && ComponentId == device.ComponentId;
        }

        public bool IsPciInfoMatch(Device device)
        {
            return !string.IsNullOrEmpty(VendorId) && IsSame(VendorId, device.VendorId) && IsSame(DeviceId, device.DeviceId)
                && (string.IsNullOrEmpty(SubVendorId) || IsSame(SubVendorId, device.SubVendorId))
                && (string.IsNullOrEmpty(SubDeviceId) || IsSame(SubDeviceId, device.SubDeviceId));
        }

        private static bool IsSame(string id, string otherId) => string.Equals(id, otherId, System.StringComparison.OrdinalIgnoreCase);
    }
}
