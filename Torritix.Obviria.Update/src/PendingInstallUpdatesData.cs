namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>This class represents the updates that were determined but wait to be applied.</summary>
    [DataContract(Name = "PendingInstallUpdatesData")]
    [Serializable]
    public class PendingInstallUpdatesData
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public PendingInstallUpdatesData()
        {
        }

        /// <summary>Constructor.</summary>
        public PendingInstallUpdatesData(ApplicationInfo applicationInfo, List<TorritixUpdatePackageInfo> pendingInstallUpdates)
        {
            this.ApplicationInfo = applicationInfo;
            this.PendingInstallUpdates = pendingInstallUpdates;
        }

        /// <summary>Gets or sets the application that left the updates pending, or null.</summary>
        [DataMember(Name = "ApplicationInfo")]
        public ApplicationInfo ApplicationInfo
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a list of the pending updates.</summary>
        [DataMember(Name = "PendingInstallUpdates")]
        public List<TorritixUpdatePackageInfo> PendingInstallUpdates
        {
            get;
            protected set;
        }
    }
}
