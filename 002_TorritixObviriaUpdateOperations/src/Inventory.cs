using System.Collections.Generic;
using System.Xml.Serialization;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations
{
    /// <summary>
    /// The machine's inventory as the inventory collector writes it: the system, its model and
    /// the devices with their ids and installed versions.
    /// </summary>
    public class Inventory
    {
        [XmlAttribute]
        public string SystemId { get; set; }

        [XmlAttribute]
        public string Model { get; set; }

        [XmlArrayItem("Device")]
        public List<InventoryDevice> Devices { get; set; } = new List<InventoryDevice>();
    }

    /// <summary>
    /// An installed device: its name, ids and version.
    /// </summary>
    public class InventoryDevice : Device
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Version { get; set; }
    }
}
