namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines in what format the log record must be provided.</summary>
    [Serializable]
    [DataContract(Name = "LogFormat")]
    public enum LogFormat
    {
        /// <summary>Simple XML.</summary>
        [EnumMember(Value = "Xml")]
        Xml = 0,
    }
}
