namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>Provides information about a device that has ISV certified updates.</summary>
    [DataContract(Name = "IsvDevice")]
    [Serializable]
    public class IsvDevice : IIsvDevice
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public IsvDevice()
        {
        }

        /// <summary>Constructor.</summary>
        public IsvDevice(String componentId, String name, List<TorritixUpdatePackageInfo> updates)
        {
            this.ComponentId = componentId;
            this.Name = name;
            this.Updates = updates;
        }

        /// <summary>Gets or sets the component id of the device in the inventory.</summary>
        [DataMember(Name = "ComponentId")]
        public String ComponentId
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a human readable name of the device.</summary>
        [DataMember(Name = "Name")]
        public String Name
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets the updates of the device.</summary>
        [DataMember(Name = "Updates")]
        public List<TorritixUpdatePackageInfo> Updates
        {
            get;
            protected set;
        }

        /// <inheritdoc />
        public void ReplaceUpdates(IEnumerable<TorritixUpdatePackageInfo> deviceUpdates)
        {
            this.Updates = deviceUpdates.ToList();
        }

        /// <summary>Gets a Hash Code for this instance.</summary>
        public override int GetHashCode()
        {
            return (this.ComponentId?.GetHashCode() ?? 0) ^ (this.Name?.GetHashCode() ?? 0);
        }

        /// <summary>Determines whether the specified object is the same device with the same updates.</summary>
        public override bool Equals(object obj)
        {
            return obj is IsvDevice other
                && other.ComponentId == this.ComponentId
                && other.Name == this.Name
                && (other.Updates ?? new List<TorritixUpdatePackageInfo>()).SequenceEqual(this.Updates ?? new List<TorritixUpdatePackageInfo>());
        }
    }
}
