using System.Collections.Generic;

namespace Torritix.Obviria.Update.XmlModels
{
    /// <summary>
    /// The precedence catalog: the updates offered even while others are delayed (green list),
    /// never offered (black list) and the mandatory updates (hidden list).
    /// </summary>
    public class PresedenceCatalog
    {
        /// <summary>The updates offered even while others are delayed.</summary>
        public GreenList GreenList { get; set; } = new GreenList();

        /// <summary>The updates never offered.</summary>
        public BlackList BlackList { get; set; } = new BlackList();

        /// <summary>The mandatory updates.</summary>
        public HiddenList HiddenList { get; set; } = new HiddenList();
    }

    /// <summary>The green list of the precedence catalog.</summary>
    public class GreenList
    {
        /// <summary>The green-listed updates.</summary>
        public List<SoftwareComponent> PriorityUpdates { get; set; } = new List<SoftwareComponent>();
    }

    /// <summary>The black list of the precedence catalog.</summary>
    public class BlackList
    {
        /// <summary>The black-listed updates.</summary>
        public List<SoftwareComponent> DemotedUpdates { get; set; } = new List<SoftwareComponent>();
    }

    /// <summary>The hidden list of the precedence catalog.</summary>
    public class HiddenList
    {
        /// <summary>The mandatory updates, offered by the mandatory check only.</summary>
        public List<SoftwareComponent> MandatoryUpdates { get; set; } = new List<SoftwareComponent>();
    }
}
