namespace Torritix.Obviria.Update
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>This class represents a result of a driver restore.</summary>
    [DataContract(Name = "DriverRestoreApplyResult")]
    [Serializable]
    public class DriverRestoreApplyResult : OperationResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public DriverRestoreApplyResult()
        {
        }

        /// <summary>Constructor.</summary>
        public DriverRestoreApplyResult(DateTime timeStamp, List<DriverInstallResult> installResults, Boolean isRebootRequired)
        {
            this.TimeStamp = timeStamp;
            this.InstallResults = installResults;
            this.IsRebootRequired = isRebootRequired;
        }

        /// <summary>Gets or sets the time the driver restore finished.</summary>
        [DataMember(Name = "TimeStamp")]
        public DateTime TimeStamp
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a list of the driver install results.</summary>
        [DataMember(Name = "InstallResults")]
        public List<DriverInstallResult> InstallResults
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the system must be rebooted to complete the restore.</summary>
        [DataMember(Name = "IsRebootRequired")]
        public Boolean IsRebootRequired
        {
            get;
            protected set;
        }
    }

    /// <summary>This class represents a result of installing the drivers of one device.</summary>
    [DataContract(Name = "DriverInstallResult")]
    [Serializable]
    public class DriverInstallResult
    {
        /// <summary>Constructs an uninitialized object.</summary>
        /// <remarks>Required by DataContractSerializer to support schema export.</remarks>
        public DriverInstallResult()
        {
        }

        /// <summary>Constructor.</summary>
        public DriverInstallResult(String deviceName, Boolean isRebootRequired, Boolean isInstalled, Boolean isCompleted)
        {
            this.DeviceName = deviceName;
            this.IsRebootRequired = isRebootRequired;
            this.IsInstalled = isInstalled;
            this.IsCompleted = isCompleted;
        }

        /// <summary>Gets or sets the name of the device.</summary>
        [DataMember(Name = "DeviceName")]
        public String DeviceName
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the system must be rebooted for the driver.</summary>
        [DataMember(Name = "IsRebootRequired")]
        public Boolean IsRebootRequired
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the driver was installed.</summary>
        [DataMember(Name = "IsInstalled")]
        public Boolean IsInstalled
        {
            get;
            protected set;
        }

        /// <summary>Gets or sets a value indicating whether the install ran to its end.</summary>
        [DataMember(Name = "IsCompleted")]
        public Boolean IsCompleted
        {
            get;
            protected set;
        }
    }
}
