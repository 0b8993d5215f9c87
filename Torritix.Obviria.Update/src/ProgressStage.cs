namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines possible stages of the current operation progress.</summary>
    [Serializable]
    [DataContract(Name = "ProgressStage")]
    public enum ProgressStage
    {
        /// <summary>Operation has not been started.</summary>
        [EnumMember(Value = "NotStarted")]
        NotStarted = 0,

        /// <summary>Checking updating components.</summary>
        [EnumMember(Value = "CheckingUpdatingComponents")]
        CheckingUpdatingComponents = 1,

        /// <summary>Scanning system.</summary>
        [EnumMember(Value = "Scanning")]
        Scanning = 2,

        /// <summary>Checking for updates.</summary>
        [EnumMember(Value = "CheckingForUpdates")]
        CheckingForUpdates = 3,

        /// <summary>Downloading.</summary>
        [EnumMember(Value = "Downloading")]
        Downloading = 4,

        /// <summary>Extracting ADR cab.</summary>
        [EnumMember(Value = "ExtractingAdrCab")]
        ExtractingAdrCab = 5,

        /// <summary>Validating ADR cab.</summary>
        [EnumMember(Value = "ValidatingAdrCab")]
        ValidatingAdrCab = 6,

        /// <summary>Creating a system restore point.</summary>
        [EnumMember(Value = "CreatingSystemRestore")]
        CreatingSystemRestore = 7,

        /// <summary>Applying.</summary>
        [EnumMember(Value = "Applying")]
        Applying = 8,
    }
}
