using System.Collections.Generic;
using Torritix.Obviria.Update.XmlModels;

namespace Torritix.Obviria.Update.Operations.Domain.LegacyDCU.UpdatesAnalyzer
{
    /// <summary>
    /// An applicable catalog component with the applicable components it requires, each with its
    /// own requirements: one node of a dependency tree.
    /// </summary>
    public class ComponentInfo
    {
        public ComponentInfo(SoftwareComponent softwareComponent)
        {
            SoftwareComponent = softwareComponent;
        }

        public SoftwareComponent SoftwareComponent { get; }

        public List<ComponentInfo> Requires { get; } = new List<ComponentInfo>();

        /// <summary>Whether the device it updates is locked to its ISV driver.</summary>
        public bool IsIsvLocked { get; set; }

        /// <summary>The installed device the component was matched with, null when none matched.</summary>
        internal ComponentDeviceUpdateResult DeviceMatch { get; set; }
    }
}
