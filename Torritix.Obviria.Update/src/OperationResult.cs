namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>This class is the base of every result of an operation; <see cref="IUpdate.GetOperationResult"/> returns the subclass the operation made.</summary>
    [DataContract(Name = "OperationResult")]
    [KnownType(typeof(UpdatesDownloadResult))]
    [KnownType(typeof(UpdatesApplyResult))]
    [KnownType(typeof(ISVUpdatesApplyResult))]
    [KnownType(typeof(ApplicableUpdatesData))]
    [KnownType(typeof(ApplicableIsvUpdatesData))]
    [KnownType(typeof(DriverRestoreApplyResult))]
    [KnownType(typeof(InventoryData))]
    [KnownType(typeof(TorritixCatalogSupportData))]
    [Serializable]
    public class OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public OperationResult()
        {
        }
    }
}
