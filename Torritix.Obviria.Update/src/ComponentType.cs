namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines a type of a software component.</summary>
    [Serializable]
    [DataContract(Name = "ComponentType")]
    public enum ComponentType
    {
        /// <summary>Undefined.</summary>
        [EnumMember(Value = "Undefined")]
        Undefined = 0,

        /// <summary>Application.</summary>
        [EnumMember(Value = "Application")]
        Application = 1,

        /// <summary>Application of the second kind.</summary>
        [EnumMember(Value = "Application2")]
        Application2 = 2,

        /// <summary>Driver.</summary>
        [EnumMember(Value = "Driver")]
        Driver = 3,

        /// <summary>ISV certified driver.</summary>
        [EnumMember(Value = "IsvDriver")]
        IsvDriver = 4,

        /// <summary>Firmware.</summary>
        [EnumMember(Value = "Firmware")]
        Firmware = 5,

        /// <summary>BIOS.</summary>
        [EnumMember(Value = "Bios")]
        Bios = 6,
    }
}
