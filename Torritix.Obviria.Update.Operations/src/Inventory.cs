using System.Collections.Generic;
using System.Xml.Serialization;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations
{
    /// <summary>
    /// The machine's inventory as the inventory collector writes it: the system and the devices
    /// with their ids and installed versions.
    /// </summary>
    public class Inventory
    {
        /// <summary>The id of the system.</summary>
        [XmlAttribute]
        public string SystemId { get; set; }

        /// <summary>The installed devices.</summary>
        [XmlArrayItem("Device")]
        public List<InventoryDevice> Devices { get; set; } = new List<InventoryDevice>();
    }

    /// <summary>
    /// An installed device: its name, ids and version.
    /// </summary>
    public class InventoryDevice : Device
    {
        /// <summary>The device's name.</summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>The installed version.</summary>
        [XmlAttribute]
        public string Version { get; set; }
    }
}
