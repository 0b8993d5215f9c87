using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Torritix.Obviria.Update.Operations;

namespace Torritix.Obviria.Update.XmlModels.ADR
{
    /// <summary>
    /// The manifest of a driver package (Manifest.xml): the models it is for and its driver
    /// releases, each in a folder relative to the unpacked package.
    /// </summary>
    public class DriverLibraryManifest
    {
        /// <summary>When the package was built.</summary>
        [XmlAttribute]
        public DateTime Timestamp { get; set; }

        /// <summary>The models the package is for.</summary>
        [XmlArrayItem("Model")]
        public List<string> Models { get; set; } = new List<string>();

        /// <summary>The driver releases of the package.</summary>
        public List<ReleaseDriverInfo> DriverReleases { get; set; } = new List<ReleaseDriverInfo>();

        /// <summary>
        /// Gets the releases for the devices of the inventory, none when the package is not for the
        /// model; each with the full path of its folder under the package path.
        /// </summary>
        public List<ReleaseDriverInfo> GetDriverReleases(string packagePath, Inventory inventory, string model)
        {
            if (!Models.Contains(model))
            {
                return new List<ReleaseDriverInfo>();
            }

            List<ReleaseDriverInfo> releases = DriverReleases
                .Where(release => inventory.Devices.Any(device => release.SupportedDevices.Any(supported => supported.IsComponentIdMatch(device) || supported.IsPciInfoMatch(device))))
                .ToList();
            releases.ForEach(release => release.DriverFilePath = System.IO.Path.Combine(packagePath, release.Path));
            return releases;
        }
    }

    /// <summary>One driver release of a driver package and the devices it is for.</summary>
    public class ReleaseDriverInfo
    {
        /// <summary>The name of the device the driver is for.</summary>
        [XmlAttribute]
        public string DeviceDescription { get; set; }

        /// <summary>The release id of the driver.</summary>
        [XmlAttribute]
        public string ReleaseID { get; set; }

        /// <summary>The kind of release.</summary>
        [XmlAttribute]
        public string ReleaseType { get; set; }

        /// <summary>The driver's version.</summary>
        [XmlAttribute]
        public string VendorVersion { get; set; }

        /// <summary>The driver's category.</summary>
        [XmlAttribute]
        public string Category { get; set; }

        /// <summary>The driver's folder relative to the unpacked package.</summary>
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>The full path of the driver's folder, set when the releases are chosen.</summary>
        [XmlIgnore]
        public string DriverFilePath { get; set; }

        /// <summary>The devices the driver is for.</summary>
        [XmlArrayItem("Device")]
        public List<Device> SupportedDevices { get; set; } = new List<Device>();
    }
}
