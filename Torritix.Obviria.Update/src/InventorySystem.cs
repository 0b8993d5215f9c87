namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>This class represents a system object that is related to inventory data.</summary>
    [DataContract(Name = "InventorySystem")]
    [Serializable]
    public class InventorySystem
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public InventorySystem()
        {
        }

        /// <summary>Constructor.</summary>
        public InventorySystem(String systemId)
        {
            // The id is stored as given, and null is not rejected.
            this.SystemId = systemId;
        }

        /// <summary>Gets Id of the system.</summary>
        [DataMember(Name = "SystemId")]
        public String SystemId
        {
            get;
            protected set;
        }
    }
}
