namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines stream enveloping format.</summary>
    [Serializable]
    [DataContract(Name = "PackageType")]
    public enum PackageType
    {
        /// <summary>Plain message stream.</summary>
        [EnumMember(Value = "Plain")]
        Plain = 0,

        /// <summary>Zipped message stream: ZIP archives with Deflate compression option.</summary>
        [EnumMember(Value = "Zipped")]
        Zipped = 1,
    }
}
