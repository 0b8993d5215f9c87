using System;
using System.Runtime.Serialization;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// One volume that BitLocker can protect, as the WMI class Win32_EncryptableVolume describes it.
    /// An Is...Null flag is true when WMI holds no value for its property.
    /// </summary>
    [DataContract(Name = "Win32_EncryptableVolumeModel")]
    [Serializable]
    public class Win32_EncryptableVolumeModel
    {
        /// <summary>The kind of volume, by WMI's numbers; Unknown (no WMI value) when WMI gives none of them.</summary>
        public enum VolumeTypeValues
        {
            Unknown = -1, OperatingSystemVolume = 0, FixedDataVolume = 1, PortableDataVolume = 2,
        }

        [DataMember] public uint ConversionStatus { get; set; }
        [DataMember] public string DeviceID { get; set; }
        [DataMember] public string DriveLetter { get; set; }
        [DataMember] public uint EncryptionMethod { get; set; }
        [DataMember] public bool IsVolumeInitializedForProtection { get; set; }
        [DataMember] public string ManagementClassName { get; set; }
        [DataMember] public string OriginatingNamespace { get; set; }
        [DataMember] public string PersistentVolumeID { get; set; }
        [DataMember] public uint ProtectionStatus { get; set; }
        [DataMember] public VolumeTypeValues VolumeType { get; set; }
        [DataMember] public bool IsConversionStatusNull { get; set; }
        [DataMember] public bool IsEncryptionMethodNull { get; set; }
        [DataMember] public bool IsIsVolumeInitializedForProtectionNull { get; set; }
        [DataMember] public bool IsProtectionStatusNull { get; set; }
        [DataMember] public bool IsVolumeTypeNull { get; set; }
    }
}
