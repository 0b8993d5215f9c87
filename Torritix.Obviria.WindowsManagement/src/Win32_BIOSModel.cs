/*
 * Holds one snapshot of the Win32_BIOS properties as plain settable properties for
 * DataContractSerializer to carry; it reads nothing from WMI, so whatever fills it must also set
 * each Is...Null flag. Strings and arrays show a missing value as null, so only the value-typed
 * properties (byte, ushort, bool, DateTime) have a flag. The attributes name no members, so the
 * wire names are the property names, while the fixed contract name lets the class be renamed
 * without changing what is written.
 */
using System;
using System.Runtime.Serialization;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// The BIOS of the machine, as the WMI class Win32_BIOS describes it. An Is...Null flag is true
    /// when WMI holds no value for its property, which then keeps its default.
    /// </summary>
    [DataContract(Name = "Win32_BIOSModel")]
    [Serializable]
    public class Win32_BIOSModel
    {
        /// <summary>BIOS features, by WMI's numbers (40-47 and 48-63, reserved for the BIOS and system vendors, have no member).</summary>
        public enum BiosCharacteristicsValues
        {
            /// <summary>
            /// DataContractSerializer writes each enum element by its member name, so only numbers
            /// with a member can be written; the members run 0-39 with no gap, so any value in that
            /// range serializes and 40 or above does not.
            /// </summary>
            Reserved0 = 0, Reserved1 = 1, Unknown = 2, BIOSCharacteristicsNotSupported = 3, ISASupported = 4,
            MCASupported = 5, EISASupported = 6, PCISupported = 7, PCCardSupported = 8, PlugAndPlaySupported = 9,
            APMSupported = 10, BIOSUpgradeable = 11, BIOSShadowingAllowed = 12, VLVESASupported = 13,
            ESCDSupportAvailable = 14, BootFromCDSupported = 15, SelectableBootSupported = 16, BIOSROMSocketed = 17,
            BootFromPCCardSupported = 18, EDDSpecificationSupported = 19, Int13hJapaneseFloppyNEC9800 = 20,
            Int13hJapaneseFloppyToshiba = 21, Int13h525Floppy360KB = 22, Int13h525Floppy1_2MB = 23,
            Int13h35Floppy720KB = 24, Int13h35Floppy2_88MB = 25, Int5hPrintScreen = 26, Int9h8042Keyboard = 27,
            Int14hSerial = 28, Int17hPrinter = 29, Int10hCGAMonoVideo = 30, NECPC98 = 31, ACPISupported = 32,
            USBLegacySupported = 33, AGPSupported = 34, I2OBootSupported = 35, LS120BootSupported = 36,
            ATAPIZIPDriveBootSupported = 37, Boot1394Supported = 38, SmartBatterySupported = 39,
        }

        /// <summary>
        /// An array because WMI reports many characteristics at once, one element per feature, in
        /// the order given.
        /// </summary>
        [DataMember] public BiosCharacteristicsValues[] BiosCharacteristics { get; set; }
        [DataMember] public string[] BIOSVersion { get; set; }
        [DataMember] public string BuildNumber { get; set; }
        [DataMember] public string Caption { get; set; }
        [DataMember] public string CodeSet { get; set; }
        [DataMember] public string CurrentLanguage { get; set; }
        [DataMember] public string Description { get; set; }
        /// <summary>
        /// Byte-sized as in WMI; a 0 here may be a real version or a missing one until
        /// IsEmbeddedControllerMajorVersionNull is read.
        /// </summary>
        [DataMember] public byte EmbeddedControllerMajorVersion { get; set; }
        [DataMember] public byte EmbeddedControllerMinorVersion { get; set; }
        [DataMember] public string IdentificationCode { get; set; }
        [DataMember] public ushort InstallableLanguages { get; set; }
        /// <summary>
        /// With no WMI date this stays default(DateTime), DateTime.MinValue, and IsInstallDateNull
        /// is true, so check the flag, not the value.
        /// </summary>
        [DataMember] public DateTime InstallDate { get; set; }
        [DataMember] public string LanguageEdition { get; set; }
        [DataMember] public string[] ListOfLanguages { get; set; }
        [DataMember] public string ManagementClassName { get; set; }
        [DataMember] public string Manufacturer { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string OriginatingNamespace { get; set; }
        [DataMember] public string OtherTargetOS { get; set; }
        /// <summary>
        /// false is also what a missing value leaves, so false with IsPrimaryBIOSNull true means
        /// unknown, not a secondary BIOS.
        /// </summary>
        [DataMember] public bool PrimaryBIOS { get; set; }
        [DataMember] public DateTime ReleaseDate { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public string SMBIOSBIOSVersion { get; set; }
        /// <summary>
        /// Major and minor are kept apart, so SMBIOS 3.4 arrives as 3 and 4, and each has its own
        /// flag.
        /// </summary>
        [DataMember] public ushort SMBIOSMajorVersion { get; set; }
        [DataMember] public ushort SMBIOSMinorVersion { get; set; }
        [DataMember] public bool SMBIOSPresent { get; set; }
        [DataMember] public string SoftwareElementID { get; set; }
        [DataMember] public ushort SoftwareElementState { get; set; }
        [DataMember] public string Status { get; set; }
        [DataMember] public byte SystemBiosMajorVersion { get; set; }
        [DataMember] public byte SystemBiosMinorVersion { get; set; }
        [DataMember] public ushort TargetOperatingSystem { get; set; }
        [DataMember] public string Version { get; set; }
        /// <summary>
        /// Each flag belongs to the property named inside it, and nothing here keeps the pair
        /// consistent, so code that fills a property must set its flag in the same step.
        /// </summary>
        [DataMember] public bool IsEmbeddedControllerMajorVersionNull { get; set; }
        [DataMember] public bool IsEmbeddedControllerMinorVersionNull { get; set; }
        [DataMember] public bool IsInstallableLanguagesNull { get; set; }
        [DataMember] public bool IsInstallDateNull { get; set; }
        [DataMember] public bool IsPrimaryBIOSNull { get; set; }
        [DataMember] public bool IsReleaseDateNull { get; set; }
        [DataMember] public bool IsSMBIOSMajorVersionNull { get; set; }
        [DataMember] public bool IsSMBIOSMinorVersionNull { get; set; }
        [DataMember] public bool IsSMBIOSPresentNull { get; set; }
        [DataMember] public bool IsSoftwareElementStateNull { get; set; }
        [DataMember] public bool IsSystemBiosMajorVersionNull { get; set; }
        [DataMember] public bool IsSystemBiosMinorVersionNull { get; set; }
        [DataMember] public bool IsTargetOperatingSystemNull { get; set; }
    }
}
