namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines the architecture of inventory.</summary>
    [Serializable]
    [DataContract(Name = "Architecture")]
    public enum InventoryArchitecture
    {
        /// <summary>Undefined.</summary>
        [EnumMember(Value = @"Undefined")]
        Undefined = 0,

        /// <summary>x86 (32-bit).</summary>
        [EnumMember(Value = @"x86")]
        x86 = 1,

        /// <summary>x64 (64-bit).</summary>
        [EnumMember(Value = @"x64")]
        x64 = 2,
    }
}
