namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines possible result codes of update applying.</summary>
    [Serializable]
    [DataContract(Name = "ApplyResultCode")]
    public enum ApplyResultCode
    {
        /// <summary>Pending.</summary>
        [EnumMember(Value = "Pending")]
        Pending = -1,

        /// <summary>Succeeded.</summary>
        [EnumMember(Value = "Succeeded")]
        Succeeded = 0,

        /// <summary>Running.</summary>
        [EnumMember(Value = "Running")]
        Running = 1,

        /// <summary>Worked but with errors.</summary>
        [EnumMember(Value = "ExitedWithErrors")]
        ExitedWithErrors = 2,

        /// <summary>Failed.</summary>
        [EnumMember(Value = "Failed")]
        Failed = 3,

        /// <summary>Rebooting.</summary>
        [EnumMember(Value = "RebootingSystem")]
        RebootingSystem = 4,

        /// <summary>System must be rebooted to continue.</summary>
        [EnumMember(Value = "WaitingForReboot")]
        WaitingForReboot = 5,

        /// <summary>System must be rebooted for operation to complete.</summary>
        [EnumMember(Value = "RequiresReboot")]
        RequiresReboot = 6,

        /// <summary>Not applicable or supported.</summary>
        [EnumMember(Value = "NotApplicable")]
        NotApplicable = 7,

        /// <summary>Installation failed due to a missing required update.</summary>
        [EnumMember(Value = "MissingDependency")]
        MissingDependency = 8,

        /// <summary>A file defined in PNL was not found.</summary>
        [EnumMember(Value = "FileNotFound")]
        FileNotFound = 9,

        /// <summary>A component validation failed during digital signature verification.</summary>
        [EnumMember(Value = "InvalidDigitalSignature")]
        InvalidDigitalSignature = 10,

        /// <summary>A component validation failed during hash CRC verification.</summary>
        [EnumMember(Value = "InvalidChecksum")]
        InvalidChecksum = 11,

        /// <summary>Requires the system to be connected to power adaptor to continue to apply.</summary>
        [EnumMember(Value = "PowerAdapterRequired")]
        PowerAdapterRequired = 12,

        /// <summary>BitLocker and TPM is in use, prevents BIOS flash.</summary>
        [EnumMember(Value = "BitLockerAndTpmInUse")]
        BitLockerAndTpmInUse = 13,

        /// <summary>Operation cancelled.</summary>
        [EnumMember(Value = "Cancelled")]
        Cancelled = 14,

        /// <summary>Operation was halted as one or more updates cannot be applied because of Torritix update tool is not up-to-date. Updates are applied after Torritix update tool is updated to the latest version and user selects updates to be re-applied.</summary>
        [EnumMember(Value = "PendingSelfUpdate")]
        PendingSelfUpdate = 15,
    }
}
