namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines a level of criticality.</summary>
    [Serializable]
    [DataContract(Name = "Criticality")]
    public enum Criticality
    {
        /// <summary>Undefined.</summary>
        [EnumMember(Value = "Undefined")]
        Undefined = 0,

        /// <summary>Recommended.</summary>
        [EnumMember(Value = "Recommended")]
        Recommended = 1,

        /// <summary>Urgent.</summary>
        [EnumMember(Value = "Urgent")]
        Urgent = 2,

        /// <summary>Optional.</summary>
        [EnumMember(Value = "Optional")]
        Optional = 3,
    }
}
