namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines in what language the log record must be provided.</summary>
    [Serializable]
    [DataContract(Name = "Language")]
    public enum Language
    {
        /// <summary>English.</summary>
        [EnumMember(Value = "English")]
        English = 0,
    }
}
