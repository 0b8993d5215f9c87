/*
 * Wraps the WMI class Win32_OperatingSystem from ROOT\CIMV2 in the same shape as the other WMI
 * wrappers. GetInstances builds instances through the base helper with a factory for one property
 * dictionary. Every property reads its value through the base Get, and every value-typed property
 * has an Is...Null flag that reports a missing value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torritix.Obviria.WindowsManagement;

namespace Torritix.Obviria.FrameworkCore.WMI
{
    /// <summary>The WMI class Win32_OperatingSystem: the operating system the machine runs.</summary>
    public class OperatingSystem : WmiObject
    {
        private const string ClassName = "Win32_OperatingSystem";

        /// <summary>
        /// The constructor is private; GetInstances is the only way to get an instance.
        /// </summary>
        private OperatingSystem(IDictionary<string, object> properties)
            : base(ClassName, @"ROOT\CIMV2", properties)
        {
        }

        /// <summary>
        /// Returns a non-generic IEnumerable, so each item needs a cast to OperatingSystem.
        /// </summary>
        public static IEnumerable GetInstances() => GetInstances(ClassName, properties => new OperatingSystem(properties));

        /// <summary>
        /// Get receives only the target type; which value it returns is tied to the calling
        /// property's name, so renaming a property changes what it reads.
        /// </summary>
        public string BootDevice => Get<string>();
        public string BuildNumber => Get<string>();
        public string BuildType => Get<string>();
        public string Caption => Get<string>();
        public string CodeSet => Get<string>();
        public string CountryCode => Get<string>();
        public string CreationClassName => Get<string>();
        public string CSCreationClassName => Get<string>();
        public string CSDVersion => Get<string>();
        public string CSName => Get<string>();
        /// <summary>
        /// A signed 16-bit value; check IsCurrentTimeZoneNull before using it, since a short cannot
        /// show a missing value.
        /// </summary>
        public short CurrentTimeZone => Get<short>();
        public bool DataExecutionPrevention_32BitApplications => Get<bool>();
        public bool DataExecutionPrevention_Available => Get<bool>();
        public bool DataExecutionPrevention_Drivers => Get<bool>();
        /// <summary>
        /// Enum-typed properties take their types from Win32_OperatingSystemModel, not from this
        /// class.
        /// </summary>
        public Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicyValues DataExecutionPrevention_SupportPolicy => Get<Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicyValues>();
        public bool Debug => Get<bool>();
        public string Description => Get<string>();
        public bool Distributed => Get<bool>();
        public Win32_OperatingSystemModel.EncryptionLevelValues EncryptionLevel => Get<Win32_OperatingSystemModel.EncryptionLevelValues>();
        public Win32_OperatingSystemModel.ForegroundApplicationBoostValues ForegroundApplicationBoost => Get<Win32_OperatingSystemModel.ForegroundApplicationBoostValues>();
        /// <summary>
        /// Memory and size counters are ulong, and each has its own Is...Null flag below.
        /// </summary>
        public ulong FreePhysicalMemory => Get<ulong>();
        public ulong FreeSpaceInPagingFiles => Get<ulong>();
        public ulong FreeVirtualMemory => Get<ulong>();
        /// <summary>
        /// DateTime properties follow the same pattern: read InstallDate only after
        /// IsInstallDateNull is false.
        /// </summary>
        public DateTime InstallDate => Get<DateTime>();
        public Win32_OperatingSystemModel.LargeSystemCacheValues LargeSystemCache => Get<Win32_OperatingSystemModel.LargeSystemCacheValues>();
        /// <summary>
        /// LastBootUpTime and LocalDateTime are separate reads, each paired with its own flag.
        /// </summary>
        public DateTime LastBootUpTime => Get<DateTime>();
        public DateTime LocalDateTime => Get<DateTime>();
        public string Locale => Get<string>();
        public string Manufacturer => Get<string>();
        public uint MaxNumberOfProcesses => Get<uint>();
        public ulong MaxProcessMemorySize => Get<ulong>();
        /// <summary>
        /// Arrays and strings such as MUILanguages have no null flag.
        /// </summary>
        public string[] MUILanguages => Get<string[]>();
        public string Name => Get<string>();
        public uint NumberOfLicensedUsers => Get<uint>();
        public uint NumberOfProcesses => Get<uint>();
        public uint NumberOfUsers => Get<uint>();
        /// <summary>
        /// OperatingSystemSKU and OSLanguage are plain uint numbers here, not enums.
        /// </summary>
        public uint OperatingSystemSKU => Get<uint>();
        public string Organization => Get<string>();
        public string OSArchitecture => Get<string>();
        public uint OSLanguage => Get<uint>();
        /// <summary>
        /// OSProductSuite is typed by a model enum and paired with IsOSProductSuiteNull.
        /// </summary>
        public Win32_OperatingSystemModel.OSProductSuiteValues OSProductSuite => Get<Win32_OperatingSystemModel.OSProductSuiteValues>();
        public Win32_OperatingSystemModel.OSTypeValues OSType => Get<Win32_OperatingSystemModel.OSTypeValues>();
        public string OtherTypeDescription => Get<string>();
        /// <summary>
        /// Boolean properties such as PAEEnabled also have flags, since a bool cannot show that no
        /// value was given.
        /// </summary>
        public bool PAEEnabled => Get<bool>();
        public string PlusProductID => Get<string>();
        public string PlusVersionNumber => Get<string>();
        public bool PortableOperatingSystem => Get<bool>();
        public bool Primary => Get<bool>();
        /// <summary>
        /// ProductType is typed by a model enum as well; check IsProductTypeNull first.
        /// </summary>
        public Win32_OperatingSystemModel.ProductTypeValues ProductType => Get<Win32_OperatingSystemModel.ProductTypeValues>();
        public string RegisteredUser => Get<string>();
        public string SerialNumber => Get<string>();
        /// <summary>
        /// Service pack versions are read as separate ushort major and minor values, each with its
        /// own flag.
        /// </summary>
        public ushort ServicePackMajorVersion => Get<ushort>();
        public ushort ServicePackMinorVersion => Get<ushort>();
        public ulong SizeStoredInPagingFiles => Get<ulong>();
        public string Status => Get<string>();
        /// <summary>
        /// SuiteMask, like OSProductSuite, is typed by a model enum and has its own null flag.
        /// </summary>
        public Win32_OperatingSystemModel.SuiteMaskValues SuiteMask => Get<Win32_OperatingSystemModel.SuiteMaskValues>();
        public string SystemDevice => Get<string>();
        public string SystemDirectory => Get<string>();
        public string SystemDrive => Get<string>();
        public ulong TotalSwapSpaceSize => Get<ulong>();
        public ulong TotalVirtualMemorySize => Get<ulong>();
        public ulong TotalVisibleMemorySize => Get<ulong>();
        public string Version => Get<string>();
        public string WindowsDirectory => Get<string>();
        /// <summary>
        /// Each flag pairs with the property of the same name without Is and Null, e.g.
        /// IsLastBootUpTimeNull with LastBootUpTime. There is one for every value-typed property
        /// above and none for the string or array ones.
        /// </summary>
        public bool IsCurrentTimeZoneNull => IsNull();
        public bool IsDataExecutionPrevention_32BitApplicationsNull => IsNull();
        public bool IsDataExecutionPrevention_AvailableNull => IsNull();
        public bool IsDataExecutionPrevention_DriversNull => IsNull();
        public bool IsDataExecutionPrevention_SupportPolicyNull => IsNull();
        public bool IsDebugNull => IsNull();
        public bool IsDistributedNull => IsNull();
        public bool IsEncryptionLevelNull => IsNull();
        public bool IsForegroundApplicationBoostNull => IsNull();
        public bool IsFreePhysicalMemoryNull => IsNull();
        public bool IsFreeSpaceInPagingFilesNull => IsNull();
        public bool IsFreeVirtualMemoryNull => IsNull();
        public bool IsInstallDateNull => IsNull();
        public bool IsLargeSystemCacheNull => IsNull();
        public bool IsLastBootUpTimeNull => IsNull();
        public bool IsLocalDateTimeNull => IsNull();
        public bool IsMaxNumberOfProcessesNull => IsNull();
        public bool IsMaxProcessMemorySizeNull => IsNull();
        public bool IsNumberOfLicensedUsersNull => IsNull();
        public bool IsNumberOfProcessesNull => IsNull();
        public bool IsNumberOfUsersNull => IsNull();
        public bool IsOperatingSystemSKUNull => IsNull();
        public bool IsOSLanguageNull => IsNull();
        public bool IsOSProductSuiteNull => IsNull();
        public bool IsOSTypeNull => IsNull();
        public bool IsPAEEnabledNull => IsNull();
        public bool IsPortableOperatingSystemNull => IsNull();
        public bool IsPrimaryNull => IsNull();
        public bool IsProductTypeNull => IsNull();
        public bool IsServicePackMajorVersionNull => IsNull();
        public bool IsServicePackMinorVersionNull => IsNull();
        public bool IsSizeStoredInPagingFilesNull => IsNull();
        public bool IsSuiteMaskNull => IsNull();
        public bool IsTotalSwapSpaceSizeNull => IsNull();
        public bool IsTotalVirtualMemorySizeNull => IsNull();
        public bool IsTotalVisibleMemorySizeNull => IsNull();
    }
}
