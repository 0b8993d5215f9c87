namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>This class represents the inventory of the system.</summary>
    [DataContract(Name = "InventoryData")]
    [Serializable]
    public class InventoryData : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public InventoryData()
        {
        }

        /// <summary>Constructor.</summary>
        public InventoryData(String inventory)
        {
            this.Inventory = inventory;
        }

        /// <summary>Gets or sets the inventory XML as the inventory collector wrote it.</summary>
        [DataMember(Name = "Inventory")]
        public String Inventory
        {
            get;
            protected set;
        }
    }

    /// <summary>This class represents whether the Torritix catalog supports the system.</summary>
    [DataContract(Name = "TorritixCatalogSupportData")]
    [Serializable]
    public class TorritixCatalogSupportData : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public TorritixCatalogSupportData()
        {
        }

        /// <summary>Constructor.</summary>
        public TorritixCatalogSupportData(Boolean isSupported)
        {
            this.IsSupported = isSupported;
        }

        /// <summary>Gets or sets a value indicating whether the system is among the systems the catalog supports.</summary>
        [DataMember(Name = "IsSupported")]
        public Boolean IsSupported
        {
            get;
            protected set;
        }
    }
}
