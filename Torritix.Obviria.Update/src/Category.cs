namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines a kind of update category.</summary>
    [Serializable]
    [DataContract(Name = "Category")]
    public enum Category
    {
        /// <summary>Undefined.</summary>
        [EnumMember(Value = "Undefined")]
        Undefined = 0,

        /// <summary>Application.</summary>
        [EnumMember(Value = "Application")]
        Application = 1,

        /// <summary>BIOS.</summary>
        [EnumMember(Value = "Bios")]
        Bios = 2,

        /// <summary>Firmware.</summary>
        [EnumMember(Value = "Firmware")]
        Firmware = 3,
    }
}
