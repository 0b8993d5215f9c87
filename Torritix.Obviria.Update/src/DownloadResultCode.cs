namespace Torritix.Obviria.Update
{
    using System.Runtime.Serialization;

    // Defines possible download result codes.
    [DataContract(Name = "DownloadResultCode")]
    public enum DownloadResultCode
    {
        /// <summary>Pending.</summary>
        [EnumMember(Value = "Pending")]
        Pending = -1,

        /// <summary>Succeeded.</summary>
        [EnumMember(Value = "Succeeded")]
        Succeeded = 0,

        /// <summary>Downloading.</summary>
        [EnumMember(Value = "Downloading")]
        Downloading = 1,

        /// <summary>Failed.</summary>
        [EnumMember(Value = "Failed")]
        Failed = 2,

        /// <summary>A file defined in PNL was not found.</summary>
        [EnumMember(Value = "FileNotFound")]
        FileNotFound = 3,

        /// <summary>A component validation failed during digital signature verification.</summary>
        [EnumMember(Value = "InvalidDigitalSignature")]
        InvalidDigitalSignature = 4,

        /// <summary>A component validation failed during hash CRC verification.</summary>
        [EnumMember(Value = "InvalidChecksum")]
        InvalidChecksum = 5
    }
}
