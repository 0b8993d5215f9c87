namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>This class represents the updates that apply to the system.</summary>
    [DataContract(Name = "ApplicableUpdatesData")]
    [Serializable]
    public class ApplicableUpdatesData : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ApplicableUpdatesData()
        {
        }

        /// <summary>Constructor.</summary>
        public ApplicableUpdatesData(List<TorritixUpdatePackageInfo> applicableUpdates)
        {
            this.ApplicableUpdates = applicableUpdates;
        }

        /// <summary>Gets or sets a list of the applicable updates.</summary>
        [DataMember(Name = "ApplicableUpdates")]
        public List<TorritixUpdatePackageInfo> ApplicableUpdates
        {
            get;
            protected set;
        }
    }

    /// <summary>This class represents the ISV devices that have updates for the system.</summary>
    [DataContract(Name = "ApplicableIsvUpdatesData")]
    [Serializable]
    public class ApplicableIsvUpdatesData : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public ApplicableIsvUpdatesData()
        {
        }

        /// <summary>Constructor.</summary>
        public ApplicableIsvUpdatesData(List<IsvDevice> applicableIsvDevices)
        {
            this.ApplicableIsvDevices = applicableIsvDevices;
        }

        /// <summary>Gets or sets a list of the ISV devices with applicable updates.</summary>
        [DataMember(Name = "ApplicableIsvDevices")]
        public List<IsvDevice> ApplicableIsvDevices
        {
            get;
            protected set;
        }
    }
}
