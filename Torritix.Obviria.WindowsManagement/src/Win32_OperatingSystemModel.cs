/*
 * Holds one snapshot of the Win32_OperatingSystem properties for DataContractSerializer, in the
 * same shape as the BIOS model: value-typed properties each carry an Is...Null flag, while strings
 * and arrays show a missing value as null. The nested enums give names to WMI's numeric codes; the
 * serializer writes a value by member name, so a number with no member cannot be written, and a
 * flags enum is written as the names of its set bits. Nothing here reads WMI or checks values, so
 * keeping values and flags in step is left to whoever fills the object.
 */
using System;
using System.Runtime.Serialization;

namespace Torritix.Obviria.WindowsManagement
{
    /// <summary>
    /// The operating system, as the WMI class Win32_OperatingSystem describes it. An Is...Null flag
    /// is true when WMI holds no value for its property, which then keeps its default.
    /// </summary>
    [DataContract(Name = "Win32_OperatingSystemModel")]
    [Serializable]
    public class Win32_OperatingSystemModel
    {
        /// <summary>
        /// WMI's four policies, 0 to 3; a value outside them has no member name to serialize.
        /// </summary>
        public enum DataExecutionPrevention_SupportPolicyValues
        {
            AlwaysOff = 0, AlwaysOn = 1, OptIn = 2, OptOut = 3,
        }

        /// <summary>
        /// Members begin with an underscore because a C# name cannot begin with a digit, so the
        /// serialized text is _40bit, not 40bit.
        /// </summary>
        public enum EncryptionLevelValues
        {
            _40bit = 0, _128bit = 1, n_bit = 2,
        }

        /// <summary>
        /// None is 0 and also the default left when IsForegroundApplicationBoostNull is true, so
        /// the flag tells no boost from no value.
        /// </summary>
        public enum ForegroundApplicationBoostValues
        {
            None = 0, Minimum = 1, Maximum = 2,
        }

        /// <summary>Memory optimised for applications (0) or for system performance (1).</summary>
        public enum LargeSystemCacheValues
        {
            MinimizeSystemCacheInRAM = 0, MaximizeSystemCacheInRAM = 1,
        }

        /// <summary>
        /// A bit mask: WMI's number is the sum of the set bits, so 272 reads as TerminalServices
        /// and TerminalServicesSingleSession (16 + 256). Bits 2048 and 4096 have no member, so a
        /// value with either one set has no name for the serializer.
        /// </summary>
        [Flags]
        public enum OSProductSuiteValues
        {
            SmallBusinessServer = 1, Server2008Enterprise = 2, BackOfficeComponents = 4, CommunicationServer = 8,
            TerminalServices = 16, SmallBusinessServerRestricted = 32, EmbeddedEdition = 64, DatacenterEdition = 128,
            TerminalServicesSingleSession = 256, HomeEdition = 512, WebServerEdition = 1024,
            StorageServerEdition = 8192, ComputeClusterEdition = 16384,
        }

        /// <summary>
        /// Numbered 0 to 62 with no gap, so every WMI code in that range has a member and
        /// serializes.
        /// </summary>
        public enum OSTypeValues
        {
            Unknown = 0, Other = 1, MACOS = 2, ATTUNIX = 3, DGUX = 4, DECNT = 5, Digital_Unix = 6, OpenVMS = 7,
            HPUX = 8, AIX = 9, MVS = 10, OS400 = 11, OS_2 = 12, JavaVM = 13, MSDOS = 14, WIN3x = 15, WIN95 = 16,
            WIN98 = 17, WINNT = 18, WINCE = 19, NCR3000 = 20, NetWare = 21, OSF = 22, DC_OS = 23, Reliant_UNIX = 24,
            SCO_UnixWare = 25, SCO_OpenServer = 26, Sequent = 27, IRIX = 28, Solaris = 29, SunOS = 30, U6000 = 31,
            ASERIES = 32, TandemNSK = 33, TandemNT = 34, BS2000 = 35, LINUX = 36, Lynx = 37, XENIX = 38, VM_ESA = 39,
            Interactive_UNIX = 40, BSDUNIX = 41, FreeBSD = 42, NetBSD = 43, GNU_Hurd = 44, OS9 = 45, MACH_Kernel = 46,
            Inferno = 47, QNX = 48, EPOC = 49, IxWorks = 50, VxWorks = 51, MiNT = 52, BeOS = 53, HP_MPE = 54,
            NextStep = 55, PalmPilot = 56, Rhapsody = 57, Windows_2000 = 58, Dedicated = 59, OS_390 = 60, VSE = 61,
            TPF = 62,
        }

        /// <summary>The product type, by WMI's numbers; Unknown (no WMI value) when WMI gives none of them.</summary>
        public enum ProductTypeValues
        {
            Unknown = 0, WorkStation = 1, DomainController = 2, Server = 3,
        }

        /// <summary>The suites the system offers, by WMI's bits; SEMAILBOX is no bit set.</summary>
        [Flags]
        public enum SuiteMaskValues
        {
            /// <summary>
            /// The same bit positions as OSProductSuiteValues, 1 to 1024, under partly different
            /// names (Enterprise against Server2008Enterprise), so values pass between the two by
            /// number, not by name; a flags zero member like SEMAILBOX is what ToString gives for
            /// an empty mask.
            /// </summary>
            SEMAILBOX = 0, SmallBusiness = 1, Enterprise = 2, BackOffice = 4, Communications = 8, TerminalServices = 16,
            SmallBusinessRestricted = 32, EmbeddedEdition = 64, DatacenterEdition = 128, SingleUser = 256,
            HomeEdition = 512, WebServerEdition = 1024,
        }

        [DataMember] public string BootDevice { get; set; }
        [DataMember] public string BuildNumber { get; set; }
        [DataMember] public string BuildType { get; set; }
        [DataMember] public string Caption { get; set; }
        [DataMember] public string CodeSet { get; set; }
        [DataMember] public string CountryCode { get; set; }
        [DataMember] public string CreationClassName { get; set; }
        [DataMember] public string CSCreationClassName { get; set; }
        [DataMember] public string CSDVersion { get; set; }
        [DataMember] public string CSName { get; set; }
        /// <summary>
        /// Signed, as WMI gives it; 0 is also the default, so IsCurrentTimeZoneNull tells a real
        /// zero from a missing value.
        /// </summary>
        [DataMember] public short CurrentTimeZone { get; set; }
        [DataMember] public bool DataExecutionPrevention_32BitApplications { get; set; }
        [DataMember] public bool DataExecutionPrevention_Available { get; set; }
        [DataMember] public bool DataExecutionPrevention_Drivers { get; set; }
        [DataMember] public DataExecutionPrevention_SupportPolicyValues DataExecutionPrevention_SupportPolicy { get; set; }
        [DataMember] public bool Debug { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public bool Distributed { get; set; }
        [DataMember] public EncryptionLevelValues EncryptionLevel { get; set; }
        [DataMember] public ForegroundApplicationBoostValues ForegroundApplicationBoost { get; set; }
        /// <summary>
        /// The memory and paging sizes are ulong, matching WMI's unsigned 64-bit values, so no
        /// conversion can overflow; each has its own flag because 0 is also the default.
        /// </summary>
        [DataMember] public ulong FreePhysicalMemory { get; set; }
        [DataMember] public ulong FreeSpaceInPagingFiles { get; set; }
        [DataMember] public ulong FreeVirtualMemory { get; set; }
        /// <summary>
        /// The three dates stay DateTime.MinValue when WMI gives none, so an uptime taken as
        /// LocalDateTime minus LastBootUpTime means something only when both of their flags are
        /// false.
        /// </summary>
        [DataMember] public DateTime InstallDate { get; set; }
        [DataMember] public LargeSystemCacheValues LargeSystemCache { get; set; }
        [DataMember] public DateTime LastBootUpTime { get; set; }
        [DataMember] public DateTime LocalDateTime { get; set; }
        [DataMember] public string Locale { get; set; }
        [DataMember] public string ManagementClassName { get; set; }
        [DataMember] public string Manufacturer { get; set; }
        [DataMember] public uint MaxNumberOfProcesses { get; set; }
        [DataMember] public ulong MaxProcessMemorySize { get; set; }
        /// <summary>
        /// One entry per installed language, or null when WMI has none.
        /// </summary>
        [DataMember] public string[] MUILanguages { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public uint NumberOfLicensedUsers { get; set; }
        [DataMember] public uint NumberOfProcesses { get; set; }
        [DataMember] public uint NumberOfUsers { get; set; }
        /// <summary>
        /// Kept as the raw number with no enum, so any SKU code WMI reports serializes.
        /// </summary>
        [DataMember] public uint OperatingSystemSKU { get; set; }
        [DataMember] public string Organization { get; set; }
        [DataMember] public string OriginatingNamespace { get; set; }
        [DataMember] public string OSArchitecture { get; set; }
        [DataMember] public uint OSLanguage { get; set; }
        [DataMember] public OSProductSuiteValues OSProductSuite { get; set; }
        [DataMember] public OSTypeValues OSType { get; set; }
        [DataMember] public string OtherTypeDescription { get; set; }
        [DataMember] public bool PAEEnabled { get; set; }
        [DataMember] public string PlusProductID { get; set; }
        [DataMember] public string PlusVersionNumber { get; set; }
        [DataMember] public bool PortableOperatingSystem { get; set; }
        [DataMember] public bool Primary { get; set; }
        /// <summary>
        /// Unknown is 0, the default of the type, so only IsProductTypeNull tells a reported
        /// Unknown from no value.
        /// </summary>
        [DataMember] public ProductTypeValues ProductType { get; set; }
        [DataMember] public string RegisteredUser { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        /// <summary>
        /// Service pack 2.1 arrives as 2 and 1; a 0 in either needs its own flag checked.
        /// </summary>
        [DataMember] public ushort ServicePackMajorVersion { get; set; }
        [DataMember] public ushort ServicePackMinorVersion { get; set; }
        [DataMember] public ulong SizeStoredInPagingFiles { get; set; }
        [DataMember] public string Status { get; set; }
        /// <summary>
        /// A zero mask reads as SEMAILBOX, which is also what a missing value leaves, so
        /// IsSuiteMaskNull decides between an empty mask and none.
        /// </summary>
        [DataMember] public SuiteMaskValues SuiteMask { get; set; }
        [DataMember] public string SystemDevice { get; set; }
        [DataMember] public string SystemDirectory { get; set; }
        [DataMember] public string SystemDrive { get; set; }
        [DataMember] public ulong TotalSwapSpaceSize { get; set; }
        [DataMember] public ulong TotalVirtualMemorySize { get; set; }
        [DataMember] public ulong TotalVisibleMemorySize { get; set; }
        [DataMember] public string Version { get; set; }
        [DataMember] public string WindowsDirectory { get; set; }
        /// <summary>
        /// Every value-typed property above has a flag here and no string or array does; a new
        /// value-typed property without a matching flag would leave its zero default ambiguous.
        /// </summary>
        [DataMember] public bool IsCurrentTimeZoneNull { get; set; }
        [DataMember] public bool IsDataExecutionPrevention_32BitApplicationsNull { get; set; }
        [DataMember] public bool IsDataExecutionPrevention_AvailableNull { get; set; }
        [DataMember] public bool IsDataExecutionPrevention_DriversNull { get; set; }
        [DataMember] public bool IsDataExecutionPrevention_SupportPolicyNull { get; set; }
        [DataMember] public bool IsDebugNull { get; set; }
        [DataMember] public bool IsDistributedNull { get; set; }
        [DataMember] public bool IsEncryptionLevelNull { get; set; }
        [DataMember] public bool IsForegroundApplicationBoostNull { get; set; }
        [DataMember] public bool IsFreePhysicalMemoryNull { get; set; }
        [DataMember] public bool IsFreeSpaceInPagingFilesNull { get; set; }
        [DataMember] public bool IsFreeVirtualMemoryNull { get; set; }
        [DataMember] public bool IsInstallDateNull { get; set; }
        [DataMember] public bool IsLargeSystemCacheNull { get; set; }
        [DataMember] public bool IsLastBootUpTimeNull { get; set; }
        [DataMember] public bool IsLocalDateTimeNull { get; set; }
        [DataMember] public bool IsMaxNumberOfProcessesNull { get; set; }
        [DataMember] public bool IsMaxProcessMemorySizeNull { get; set; }
        [DataMember] public bool IsNumberOfLicensedUsersNull { get; set; }
        [DataMember] public bool IsNumberOfProcessesNull { get; set; }
        [DataMember] public bool IsNumberOfUsersNull { get; set; }
        [DataMember] public bool IsOperatingSystemSKUNull { get; set; }
        [DataMember] public bool IsOSLanguageNull { get; set; }
        [DataMember] public bool IsOSProductSuiteNull { get; set; }
        [DataMember] public bool IsOSTypeNull { get; set; }
        [DataMember] public bool IsPAEEnabledNull { get; set; }
        [DataMember] public bool IsPortableOperatingSystemNull { get; set; }
        [DataMember] public bool IsPrimaryNull { get; set; }
        [DataMember] public bool IsProductTypeNull { get; set; }
        [DataMember] public bool IsServicePackMajorVersionNull { get; set; }
        [DataMember] public bool IsServicePackMinorVersionNull { get; set; }
        [DataMember] public bool IsSizeStoredInPagingFilesNull { get; set; }
        [DataMember] public bool IsSuiteMaskNull { get; set; }
        [DataMember] public bool IsTotalSwapSpaceSizeNull { get; set; }
        [DataMember] public bool IsTotalVirtualMemorySizeNull { get; set; }
        [DataMember] public bool IsTotalVisibleMemorySizeNull { get; set; }
    }
}
