namespace Torritix.Obviria.Update
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>Defines supported types of hash algorithm.</summary>
    [Serializable]
    [DataContract(Name = "HashAlogrithm")]
    public enum HashAlgorithm
    {    
        /// <summary>Md5.</summary>
        [EnumMember(Value = "Md5")]
        Md5 = 0,
        
        /// <summary>Sha1.</summary>
        [EnumMember(Value = "Sha1")]
        Sha1 = 1,
        
        /// <summary>Sha256.</summary>
        [EnumMember(Value = "Sha256")]
        Sha256 = 2,
        
        /// <summary>Sha384.</summary>
        [EnumMember(Value = "Sha384")]
        Sha384 = 3,

        /// <summary>Sha512.</summary>
        [EnumMember(Value = "Sha512")]
        Sha512 = 4
    }
}
