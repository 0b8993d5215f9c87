using System.Collections.Generic;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// The precedence catalog: the updates offered even while others are delayed (green list),
    /// never offered (black list) and the mandatory updates (hidden list).
    /// </summary>
    public class PresedenceCatalog
    {
        public GreenList GreenList { get; set; } = new GreenList();

        public BlackList BlackList { get; set; } = new BlackList();

        public HiddenList HiddenList { get; set; } = new HiddenList();
    }

    public class GreenList
    {
        public List<SoftwareComponent> PriorityUpdates { get; set; } = new List<SoftwareComponent>();
    }

    public class BlackList
    {
        public List<SoftwareComponent> DemotedUpdates { get; set; } = new List<SoftwareComponent>();
    }

    public class HiddenList
    {
        public List<SoftwareComponent> MandatoryUpdates { get; set; } = new List<SoftwareComponent>();
    }
}
