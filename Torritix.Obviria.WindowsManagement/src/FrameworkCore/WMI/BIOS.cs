/*
 * Wraps the WMI class Win32_BIOS from ROOT\CIMV2. GetInstances passes the class name, and a
 * factory that turns one property dictionary into one BIOS, to the base WmiObject helper. Each
 * property then reads its value through the base Get or IsNull.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>The WMI class Win32_BIOS: the machine's BIOS.</summary>
    public class BIOS : WmiObject
    {
        private const string ClassName = "Win32_BIOS";

        /// <summary>
        /// The constructor is private, so instances come only from GetInstances.
        /// </summary>
        private BIOS(IDictionary<string, object> properties)
            : base(ClassName, @"ROOT\CIMV2", properties)
        {
        }

        /// <summary>WMI's numbers for the BIOS features; the model's enum names them.</summary>
        public enum BiosCharacteristicsValues
        {
        }

        /// <summary>
        /// Returns a non-generic IEnumerable, so callers cast each item to BIOS.
        /// </summary>
        public static IEnumerable GetInstances() => GetInstances(ClassName, properties => new BIOS(properties));

        /// <summary>
        /// Get is given only a type, never a property name, so the member's own name decides what
        /// it returns; renaming a property changes the value it reads.
        /// </summary>
        public BiosCharacteristicsValues[] BiosCharacteristics => Get<BiosCharacteristicsValues[]>();
        /// <summary>
        /// String and array properties have no Is...Null pair, since their types can already hold
        /// null.
        /// </summary>
        public string[] BIOSVersion => Get<string[]>();
        public string BuildNumber => Get<string>();
        public string Caption => Get<string>();
        public string CodeSet => Get<string>();
        public string CurrentLanguage => Get<string>();
        public string Description => Get<string>();
        /// <summary>
        /// Check the Is...Null pair first, since a byte cannot show that WMI supplied no value.
        /// </summary>
        public byte EmbeddedControllerMajorVersion => Get<byte>();
        public byte EmbeddedControllerMinorVersion => Get<byte>();
        public string IdentificationCode => Get<string>();
        public ushort InstallableLanguages => Get<ushort>();
        public DateTime InstallDate => Get<DateTime>();
        public string LanguageEdition => Get<string>();
        public string[] ListOfLanguages => Get<string[]>();
        public string Manufacturer => Get<string>();
        public string Name => Get<string>();
        public string OtherTargetOS => Get<string>();
        public bool PrimaryBIOS => Get<bool>();
        public DateTime ReleaseDate => Get<DateTime>();
        public string SerialNumber => Get<string>();
        public string SMBIOSBIOSVersion => Get<string>();
        public ushort SMBIOSMajorVersion => Get<ushort>();
        public ushort SMBIOSMinorVersion => Get<ushort>();
        public bool SMBIOSPresent => Get<bool>();
        public string SoftwareElementID => Get<string>();
        public ushort SoftwareElementState => Get<ushort>();
        public string Status => Get<string>();
        public byte SystemBiosMajorVersion => Get<byte>();
        public byte SystemBiosMinorVersion => Get<byte>();
        public ushort TargetOperatingSystem => Get<ushort>();
        public string Version => Get<string>();
        /// <summary>
        /// Each flag pairs with the value-typed property of the same name without Is and Null, e.g.
        /// IsReleaseDateNull with ReleaseDate.
        /// </summary>
        public bool IsEmbeddedControllerMajorVersionNull => IsNull();
        public bool IsEmbeddedControllerMinorVersionNull => IsNull();
        public bool IsInstallableLanguagesNull => IsNull();
        public bool IsInstallDateNull => IsNull();
        public bool IsPrimaryBIOSNull => IsNull();
        public bool IsReleaseDateNull => IsNull();
        public bool IsSMBIOSMajorVersionNull => IsNull();
        public bool IsSMBIOSMinorVersionNull => IsNull();
        public bool IsSMBIOSPresentNull => IsNull();
        public bool IsSoftwareElementStateNull => IsNull();
        public bool IsSystemBiosMajorVersionNull => IsNull();
        public bool IsSystemBiosMinorVersionNull => IsNull();
        public bool IsTargetOperatingSystemNull => IsNull();
    }
}
