/*
 * Builds a serializable model of an operating-system record by copying the properties of a
 * FrameworkCore.WMI.OperatingSystem source into the members this type inherits from
 * Win32_OperatingSystemModel. One constructor copies every property, each in its own try block, in
 * alphabetical order. The other copies only the properties whose names appear in a string array,
 * passing each name through a switch. Both constructors first set the eight enumerated members to
 * defaults, and they accept a source enum value only after Enum.IsDefined or the HasOnlyNamedBits
 * mask check passes. Failures and rejected values are written to one shared static logger, and
 * copying carries on. The DataContract attribute serializes the type under the base type's name.
 */
namespace Torritix.Obviria.WindowsManagement
{
    using Torritix.Obviria.FrameworkCore.WMI;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    using Torritix.Obviria.Logger;

    // DECLARE CLASSES //////////////////////////////////////////////////////////////////////

    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute(Name = "Win32_OperatingSystemModel")]
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.Single)]
    internal class Win32_OperatingSystemModelFinal
        : Win32_OperatingSystemModel
    {
        /// <summary>
        /// One logger is shared by every instance. Each failure is logged under a
        /// "Win32_OperatingSystemModel.&lt;Property&gt;" key, so a log line names the property that
        /// failed.
        /// </summary>
        private static readonly ILog _Logger = LogManager.GetLogger(typeof(Win32_OperatingSystemModelFinal));

        /// <summary>Gets whether the value sets only bits that members of the flags enum name.</summary>
        private static bool HasOnlyNamedBits(Type flagsType, Int32 value) =>
            (value & ~Enum.GetValues(flagsType).Cast<Int32>().Aggregate((all, flag) => all | flag)) == 0;

        /// <summary>
        /// Fully enumerated constructor
        /// </summary>
        public Win32_OperatingSystemModelFinal(FrameworkCore.WMI.OperatingSystem source)
        {
            // "out of jail free" card, if one fails then we still have initalized.
            // These are set to the sanest default values.
            DataExecutionPrevention_SupportPolicy = Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicyValues.AlwaysOff;
            // The defaults are set before any copy so every enumerated member holds a named value
            // even when its copy below throws or is rejected. This line and the next six continue
            // the defaults block, and they must stay ahead of the try blocks or a rejected value
            // would leave the member at whatever the base type gives it.
            EncryptionLevel = Win32_OperatingSystemModel.EncryptionLevelValues._40bit;
            // ForegroundApplicationBoost is later checked with Enum.IsDefined. None is therefore
            // replaced only by a source value that equals one named member of
            // ForegroundApplicationBoostValues. Any other number, or a getter that throws, leaves
            // None in place.
            ForegroundApplicationBoost = Win32_OperatingSystemModel.ForegroundApplicationBoostValues.None;
            // LargeSystemCache follows the same exact-member rule. MinimizeSystemCacheInRAM stays
            // unless the source value matches a named member of LargeSystemCacheValues exactly.
            LargeSystemCache = Win32_OperatingSystemModel.LargeSystemCacheValues.MinimizeSystemCacheInRAM;
            // OSProductSuite is later checked with HasOnlyNamedBits rather than Enum.IsDefined.
            // SmallBusinessServer is therefore replaced by any mix of named bits, including zero.
            // It survives only a value carrying an unnamed bit, or a getter that throws.
            OSProductSuite = Win32_OperatingSystemModel.OSProductSuiteValues.SmallBusinessServer;
            // OSType keeps Unknown unless the source value is exactly one named member of
            // OSTypeValues.
            OSType = Win32_OperatingSystemModel.OSTypeValues.Unknown;
            // ProductType keeps the Unknown member of ProductTypeValues unless its own
            // Enum.IsDefined check passes. It is validated on its own, with no reference to
            // OSType.
            ProductType = Win32_OperatingSystemModel.ProductTypeValues.Unknown;
            // SuiteMask is the second member checked by HasOnlyNamedBits. SEMAILBOX is replaced by
            // any combination of SuiteMaskValues bits and is kept only when the source value has
            // an unnamed bit or the read fails.
            SuiteMask = Win32_OperatingSystemModel.SuiteMaskValues.SEMAILBOX;

            // Each property gets its own try block, so one failing getter is logged and the
            // constructor moves on to the next. If source is null, every block throws and logs,
            // and the object keeps only the defaults set above.
            try
            {
                // Each getter is read when its block is reached, in the alphabetical run of
                // blocks. Once a block has finished, its property is not read again, so the model
                // holds what each getter returned at that moment.
                BootDevice = source.BootDevice;
            }
            catch (Exception ex)
            {
                // The log key is a string literal and is not derived from the property. Renaming a
                // property therefore means changing both the assignment and this text, or the log
                // will name the old property.
                _Logger.Error("Win32_OperatingSystemModel.BootDevice", ex);
            }

            try
            {
                // The getter's result goes to the setter with no range or format check. In this
                // constructor only the eight enumerated members are validated before they are
                // stored.
                BuildNumber = source.BuildNumber;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.BuildNumber", ex);
            }

            try
            {
                // Like every non-enumerated block, this one has no else branch and no "Invalid
                // value" message. The only way it logs is through an exception from the getter or
                // the setter.
                BuildType = source.BuildType;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.BuildType", ex);
            }

            try
            {
                // No Is...Null flag is copied for Caption in either constructor. Whatever the
                // getter returns, null included, is passed to the setter, and nothing records
                // separately that it was absent.
                Caption = source.Caption;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Caption", ex);
            }

            try
            {
                CodeSet = source.CodeSet;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CodeSet", ex);
            }

            try
            {
                CountryCode = source.CountryCode;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CountryCode", ex);
            }

            try
            {
                CreationClassName = source.CreationClassName;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CreationClassName", ex);
            }

            try
            {
                // CSCreationClassName and CreationClassName are copied in separate blocks. One can
                // fail while the other succeeds, and no block checks them against each other.
                CSCreationClassName = source.CSCreationClassName;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CSCreationClassName", ex);
            }

            try
            {
                CSDVersion = source.CSDVersion;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CSDVersion", ex);
            }

            try
            {
                CSName = source.CSName;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CSName", ex);
            }

            try
            {
                // Here the value is copied first and IsCurrentTimeZoneNull comes much later,
                // because the blocks run in alphabetical order. The partial constructor uses the
                // reverse order for the same pair.
                CurrentTimeZone = source.CurrentTimeZone;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.CurrentTimeZone", ex);
            }

            try
            {
                // This copies the value only. Its companion
                // IsDataExecutionPrevention_32BitApplicationsNull is copied in its own block
                // further down, so either one can fail without affecting the other.
                DataExecutionPrevention_32BitApplications = source.DataExecutionPrevention_32BitApplications;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.DataExecutionPrevention_32BitApplications", ex);
            }

            try
            {
                // DataExecutionPrevention_Available and DataExecutionPrevention_Drivers are plain
                // copies. Of the four DataExecutionPrevention members, only the support policy
                // goes through an enum check.
                DataExecutionPrevention_Available = source.DataExecutionPrevention_Available;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.DataExecutionPrevention_Available", ex);
            }

            try
            {
                DataExecutionPrevention_Drivers = source.DataExecutionPrevention_Drivers;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.DataExecutionPrevention_Drivers", ex);
            }

            try
            {
                // Enum.IsDefined is true only when the numeric value equals a named member of the
                // enum. Any other number is logged and the default set above is kept.
                if (Enum.IsDefined(typeof(DataExecutionPrevention_SupportPolicyValues), (Int32)source.DataExecutionPrevention_SupportPolicy) == true)
                {
                    // The getter is read a second time for this assignment, after the check has
                    // passed. The stored value is what this second read returns.
                    DataExecutionPrevention_SupportPolicy = source.DataExecutionPrevention_SupportPolicy;
                }
                else
                {
                    // The rejected raw value is written into the message inside brackets, so an
                    // out-of-range number shows up in the log even though it is never stored.
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicy [" + source.DataExecutionPrevention_SupportPolicy + "]");
                }
            }
            catch (Exception ex)
            {
                // This catch logs only exceptions thrown while reading or checking the value. A
                // value that is simply undefined is handled by the else branch above and does not
                // reach it.
                _Logger.Error("Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicy", ex);
            }

            try
            {
                // Debug is copied without any check. Its IsDebugNull flag is set in a later block,
                // so the pair can disagree if exactly one of the two reads throws.
                Debug = source.Debug;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Debug", ex);
            }

            try
            {
                Description = source.Description;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Description", ex);
            }

            try
            {
                // Distributed follows the same pattern as Debug: the value is copied here and
                // IsDistributedNull is copied later in the flag section.
                Distributed = source.Distributed;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Distributed", ex);
            }

            try
            {
                // This check works the same way as the one for
                // DataExecutionPrevention_SupportPolicy. An undefined value leaves _40bit in
                // place.
                if (Enum.IsDefined(typeof(EncryptionLevelValues), (Int32)source.EncryptionLevel) == true)
                {
                    EncryptionLevel = source.EncryptionLevel;
                }
                else
                {
                    // The enum's ToString builds the bracketed text in this message. For a number
                    // that matches no member, ToString gives the bare number, so a source value of
                    // 9 would be logged as EncryptionLevel [9].
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.EncryptionLevel [" + source.EncryptionLevel + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.EncryptionLevel", ex);
            }

            try
            {
                // An undefined value leaves None in place.
                if (Enum.IsDefined(typeof(ForegroundApplicationBoostValues), (Int32)source.ForegroundApplicationBoost) == true)
                {
                    // Enum.IsDefined accepts single members only and rejects combinations. That is
                    // why this check and HasOnlyNamedBits serve different enums: a value that is
                    // the OR of two ForegroundApplicationBoostValues members would be rejected
                    // here.
                    ForegroundApplicationBoost = source.ForegroundApplicationBoost;
                }
                else
                {
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.ForegroundApplicationBoost [" + source.ForegroundApplicationBoost + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.ForegroundApplicationBoost", ex);
            }

            try
            {
                // FreePhysicalMemory, FreeSpaceInPagingFiles and FreeVirtualMemory are copied
                // independently of the Total... sizes near the end. No block compares them, so a
                // free value larger than its total is stored as given.
                FreePhysicalMemory = source.FreePhysicalMemory;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.FreePhysicalMemory", ex);
            }

            try
            {
                FreeSpaceInPagingFiles = source.FreeSpaceInPagingFiles;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.FreeSpaceInPagingFiles", ex);
            }

            try
            {
                FreeVirtualMemory = source.FreeVirtualMemory;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.FreeVirtualMemory", ex);
            }

            try
            {
                // InstallDate is passed on as the getter returns it. IsInstallDateNull is copied
                // in a later block, and the constructor never reconciles the two.
                InstallDate = source.InstallDate;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.InstallDate", ex);
            }

            try
            {
                // The Is...Null flags are copied as plain values in their own blocks, separate
                // from the values they describe. A flag can be copied even when reading its value
                // failed, and the other way round.
                IsCurrentTimeZoneNull = source.IsCurrentTimeZoneNull;
            }
            catch (Exception ex)
            {
                // A flag getter that throws leaves the flag unassigned by this constructor, while
                // the value it describes may already have been copied. Code reading the model
                // should not assume the two agree.
                _Logger.Error("Win32_OperatingSystemModel.IsCurrentTimeZoneNull", ex);
            }

            try
            {
                IsDataExecutionPrevention_32BitApplicationsNull = source.IsDataExecutionPrevention_32BitApplicationsNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDataExecutionPrevention_32BitApplicationsNull", ex);
            }

            try
            {
                IsDataExecutionPrevention_AvailableNull = source.IsDataExecutionPrevention_AvailableNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDataExecutionPrevention_AvailableNull", ex);
            }

            try
            {
                IsDataExecutionPrevention_DriversNull = source.IsDataExecutionPrevention_DriversNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDataExecutionPrevention_DriversNull", ex);
            }

            try
            {
                // IsDataExecutionPrevention_SupportPolicyNull is copied even when the policy value
                // was rejected above. The model can therefore show the source's flag next to the
                // default AlwaysOff.
                IsDataExecutionPrevention_SupportPolicyNull = source.IsDataExecutionPrevention_SupportPolicyNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDataExecutionPrevention_SupportPolicyNull", ex);
            }

            try
            {
                IsDebugNull = source.IsDebugNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDebugNull", ex);
            }

            try
            {
                IsDistributedNull = source.IsDistributedNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsDistributedNull", ex);
            }

            try
            {
                // This is the same pairing as for the support policy. A copied
                // IsEncryptionLevelNull can sit next to the default _40bit when the
                // EncryptionLevel check failed earlier.
                IsEncryptionLevelNull = source.IsEncryptionLevelNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsEncryptionLevelNull", ex);
            }

            try
            {
                // IsForegroundApplicationBoostNull is copied after the value block, so a rejected
                // boost value leaves None paired with whatever flag the source reports.
                IsForegroundApplicationBoostNull = source.IsForegroundApplicationBoostNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsForegroundApplicationBoostNull", ex);
            }

            try
            {
                IsFreePhysicalMemoryNull = source.IsFreePhysicalMemoryNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsFreePhysicalMemoryNull", ex);
            }

            try
            {
                IsFreeSpaceInPagingFilesNull = source.IsFreeSpaceInPagingFilesNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsFreeSpaceInPagingFilesNull", ex);
            }

            try
            {
                IsFreeVirtualMemoryNull = source.IsFreeVirtualMemoryNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsFreeVirtualMemoryNull", ex);
            }

            try
            {
                IsInstallDateNull = source.IsInstallDateNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsInstallDateNull", ex);
            }
            try
            {
                // Because the blocks run alphabetically, IsLargeSystemCacheNull is copied before
                // LargeSystemCache itself, the reverse of the CurrentTimeZone pair. Neither order
                // creates a dependency, since the blocks never read each other's results.
                IsLargeSystemCacheNull = source.IsLargeSystemCacheNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsLargeSystemCacheNull", ex);
            }

            try
            {
                IsLastBootUpTimeNull = source.IsLastBootUpTimeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsLastBootUpTimeNull", ex);
            }

            try
            {
                IsLocalDateTimeNull = source.IsLocalDateTimeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsLocalDateTimeNull", ex);
            }

            try
            {
                // IsMaxNumberOfProcessesNull and IsMaxProcessMemorySizeNull are copied here, ahead
                // of their values. The values come later, in the M section of the run.
                IsMaxNumberOfProcessesNull = source.IsMaxNumberOfProcessesNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsMaxNumberOfProcessesNull", ex);
            }

            try
            {
                IsMaxProcessMemorySizeNull = source.IsMaxProcessMemorySizeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsMaxProcessMemorySizeNull", ex);
            }

            try
            {
                IsNumberOfLicensedUsersNull = source.IsNumberOfLicensedUsersNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsNumberOfLicensedUsersNull", ex);
            }

            try
            {
                IsNumberOfProcessesNull = source.IsNumberOfProcessesNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsNumberOfProcessesNull", ex);
            }

            try
            {
                IsNumberOfUsersNull = source.IsNumberOfUsersNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsNumberOfUsersNull", ex);
            }

            try
            {
                IsOperatingSystemSKUNull = source.IsOperatingSystemSKUNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsOperatingSystemSKUNull", ex);
            }

            try
            {
                IsOSLanguageNull = source.IsOSLanguageNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsOSLanguageNull", ex);
            }

            try
            {
                // IsOSProductSuiteNull is copied before OSProductSuite goes through
                // HasOnlyNamedBits. A later rejection of the value does not touch this flag.
                IsOSProductSuiteNull = source.IsOSProductSuiteNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsOSProductSuiteNull", ex);
            }

            try
            {
                // IsOSTypeNull is set here whatever happens to the OSType check further down, so
                // Unknown may appear beside a flag saying the source value was present.
                IsOSTypeNull = source.IsOSTypeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsOSTypeNull", ex);
            }

            try
            {
                IsPAEEnabledNull = source.IsPAEEnabledNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsPAEEnabledNull", ex);
            }

            try
            {
                IsPortableOperatingSystemNull = source.IsPortableOperatingSystemNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsPortableOperatingSystemNull", ex);
            }

            try
            {
                IsPrimaryNull = source.IsPrimaryNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsPrimaryNull", ex);
            }

            try
            {
                // IsProductTypeNull follows the same rule as IsOSTypeNull. It is copied
                // unconditionally, before the ProductType value is validated.
                IsProductTypeNull = source.IsProductTypeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsProductTypeNull", ex);
            }

            try
            {
                IsServicePackMajorVersionNull = source.IsServicePackMajorVersionNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsServicePackMajorVersionNull", ex);
            }

            try
            {
                IsServicePackMinorVersionNull = source.IsServicePackMinorVersionNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsServicePackMinorVersionNull", ex);
            }

            try
            {
                IsSizeStoredInPagingFilesNull = source.IsSizeStoredInPagingFilesNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsSizeStoredInPagingFilesNull", ex);
            }

            try
            {
                // IsSuiteMaskNull is copied before the SuiteMask mask check, so a rejected mask
                // leaves SEMAILBOX next to the source's flag.
                IsSuiteMaskNull = source.IsSuiteMaskNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsSuiteMaskNull", ex);
            }

            try
            {
                IsTotalSwapSpaceSizeNull = source.IsTotalSwapSpaceSizeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsTotalSwapSpaceSizeNull", ex);
            }

            try
            {
                IsTotalVirtualMemorySizeNull = source.IsTotalVirtualMemorySizeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsTotalVirtualMemorySizeNull", ex);
            }

            try
            {
                IsTotalVisibleMemorySizeNull = source.IsTotalVisibleMemorySizeNull;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.IsTotalVisibleMemorySizeNull", ex);
            }

            try
            {
                // An undefined value leaves MinimizeSystemCacheInRAM in place.
                if (Enum.IsDefined(typeof(LargeSystemCacheValues), (Int32)source.LargeSystemCache) == true)
                {
                    LargeSystemCache = source.LargeSystemCache;
                }
                else
                {
                    // The rejected case calls the message-only overload, so this entry carries no
                    // exception and no stack trace. The bracketed raw value is the only record of
                    // what the source held.
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.LargeSystemCache [" + source.LargeSystemCache + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.LargeSystemCache", ex);
            }

            try
            {
                // LastBootUpTime and LocalDateTime are read in separate blocks at different
                // moments. No block compares them, and either can fail alone.
                LastBootUpTime = source.LastBootUpTime;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.LastBootUpTime", ex);
            }

            try
            {
                LocalDateTime = source.LocalDateTime;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.LocalDateTime", ex);
            }

            try
            {
                Locale = source.Locale;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Locale", ex);
            }

            try
            {
                ManagementClassName = source.ManagementClassName;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.ManagementClassName", ex);
            }

            try
            {
                Manufacturer = source.Manufacturer;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Manufacturer", ex);
            }

            try
            {
                MaxNumberOfProcesses = source.MaxNumberOfProcesses;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.MaxNumberOfProcesses", ex);
            }

            try
            {
                MaxProcessMemorySize = source.MaxProcessMemorySize;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.MaxProcessMemorySize", ex);
            }

            try
            {
                // MUILanguages has no Is...Null flag in either constructor. Whatever the getter
                // returns, null included, is what the setter receives.
                MUILanguages = source.MUILanguages;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.MUILanguages", ex);
            }

            try
            {
                Name = source.Name;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Name", ex);
            }

            try
            {
                NumberOfLicensedUsers = source.NumberOfLicensedUsers;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.NumberOfLicensedUsers", ex);
            }

            try
            {
                NumberOfProcesses = source.NumberOfProcesses;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.NumberOfProcesses", ex);
            }

            try
            {
                NumberOfUsers = source.NumberOfUsers;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.NumberOfUsers", ex);
            }

            try
            {
                // OperatingSystemSKU gets no Enum.IsDefined or mask check, so any number the
                // getter returns is accepted. This differs from OSType and ProductType.
                OperatingSystemSKU = source.OperatingSystemSKU;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OperatingSystemSKU", ex);
            }

            try
            {
                Organization = source.Organization;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Organization", ex);
            }

            try
            {
                OriginatingNamespace = source.OriginatingNamespace;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OriginatingNamespace", ex);
            }

            try
            {
                OSArchitecture = source.OSArchitecture;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OSArchitecture", ex);
            }

            try
            {
                // OSLanguage is also stored without validation. Only its IsOSLanguageNull flag,
                // copied earlier, accompanies it.
                OSLanguage = source.OSLanguage;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OSLanguage", ex);
            }

            try
            {
                // An undefined value leaves SmallBusinessServer in place.
                if (HasOnlyNamedBits(typeof(OSProductSuiteValues), (Int32)source.OSProductSuite))
                {
                    // HasOnlyNamedBits ORs every member of OSProductSuiteValues into one mask and
                    // accepts the value only when no bit lies outside that mask. If the named
                    // members were 1, 2 and 4, the mask would be 7: a value of 6 passes and is
                    // stored, 9 fails because of bit 8, and 0 always passes. The mask is rebuilt
                    // on each call.
                    OSProductSuite = source.OSProductSuite;
                }
                else
                {
                    // A rejected value is logged without an exception. IsOSProductSuiteNull,
                    // copied in an earlier block, is not changed by the rejection.
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.OSProductSuite [" + source.OSProductSuite + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OSProductSuite", ex);
            }

            try
            {
                // An undefined value leaves Unknown in place.
                if (Enum.IsDefined(typeof(OSTypeValues), (Int32)source.OSType) == true)
                {
                    // The getter is read again for this assignment after Enum.IsDefined has
                    // passed. As with the other checked members, the stored value comes from this
                    // second read.
                    OSType = source.OSType;
                }
                else
                {
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.OSType [" + source.OSType + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OSType", ex);
            }

            try
            {
                OtherTypeDescription = source.OtherTypeDescription;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.OtherTypeDescription", ex);
            }

            try
            {
                // PAEEnabled and PortableOperatingSystem are plain copies. Their Is...Null flags
                // were copied earlier in the alphabetical run of flag blocks.
                PAEEnabled = source.PAEEnabled;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.PAEEnabled", ex);
            }

            try
            {
                PlusProductID = source.PlusProductID;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.PlusProductID", ex);
            }

            try
            {
                PlusVersionNumber = source.PlusVersionNumber;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.PlusVersionNumber", ex);
            }

            try
            {
                PortableOperatingSystem = source.PortableOperatingSystem;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.PortableOperatingSystem", ex);
            }

            try
            {
                Primary = source.Primary;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Primary", ex);
            }

            try
            {
                // An undefined value leaves Unknown in place.
                if (Enum.IsDefined(typeof(ProductTypeValues), (Int32)source.ProductType) == true)
                {
                    ProductType = source.ProductType;
                }
                else
                {
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.ProductType [" + source.ProductType + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.ProductType", ex);
            }

            try
            {
                RegisteredUser = source.RegisteredUser;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.RegisteredUser", ex);
            }

            try
            {
                SerialNumber = source.SerialNumber;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SerialNumber", ex);
            }

            try
            {
                // ServicePackMajorVersion and ServicePackMinorVersion are copied in separate
                // blocks. The model can hold a major version with a failed minor version, or the
                // other way round.
                ServicePackMajorVersion = source.ServicePackMajorVersion;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.ServicePackMajorVersion", ex);
            }

            try
            {
                ServicePackMinorVersion = source.ServicePackMinorVersion;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.ServicePackMinorVersion", ex);
            }

            try
            {
                SizeStoredInPagingFiles = source.SizeStoredInPagingFiles;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SizeStoredInPagingFiles", ex);
            }

            try
            {
                // Status has no Is...Null flag and no check. Whatever the getter returns is passed
                // to the setter.
                Status = source.Status;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Status", ex);
            }

            try
            {
                // Any combination of the named bits is kept. A value with a bit that no member
                // names is logged and SEMAILBOX stays.
                if (HasOnlyNamedBits(typeof(SuiteMaskValues), (Int32)source.SuiteMask))
                {
                    // SuiteMask is the last enumerated member in the run. After it, only text and
                    // size blocks remain, none of them validated.
                    SuiteMask = source.SuiteMask;
                }
                else
                {
                    _Logger.Error("Invalid value: Win32_OperatingSystemModel.SuiteMask [" + source.SuiteMask + "]");
                }
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SuiteMask", ex);
            }

            try
            {
                SystemDevice = source.SystemDevice;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SystemDevice", ex);
            }

            try
            {
                SystemDirectory = source.SystemDirectory;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SystemDirectory", ex);
            }

            try
            {
                SystemDrive = source.SystemDrive;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.SystemDrive", ex);
            }

            try
            {
                // TotalSwapSpaceSize, TotalVirtualMemorySize and TotalVisibleMemorySize are each
                // copied alone. No block checks them against each other or against the Free...
                // values copied earlier.
                TotalSwapSpaceSize = source.TotalSwapSpaceSize;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.TotalSwapSpaceSize", ex);
            }

            try
            {
                TotalVirtualMemorySize = source.TotalVirtualMemorySize;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.TotalVirtualMemorySize", ex);
            }

            try
            {
                TotalVisibleMemorySize = source.TotalVisibleMemorySize;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.TotalVisibleMemorySize", ex);
            }

            try
            {
                Version = source.Version;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.Version", ex);
            }

            try
            {
                // WindowsDirectory is the last block. The constructor has no final validation
                // step, so the object is returned exactly as the blocks left it, with every
                // failure only in the log.
                WindowsDirectory = source.WindowsDirectory;
            }
            catch (Exception ex)
            {
                _Logger.Error("Win32_OperatingSystemModel.WindowsDirectory", ex);
            }
        }

        /// <summary>
        /// Partial constructor
        /// </summary>
        public Win32_OperatingSystemModelFinal(FrameworkCore.WMI.OperatingSystem source, string[] selectedProperties)
        {
            // "out of jail free" card, if one fails then we still have initalized.
            // These are set to the sanest default values.
            DataExecutionPrevention_SupportPolicy = Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicyValues.AlwaysOff;
            // This is the same defaults block as in the full constructor. Here it matters more,
            // because any enumerated property not named in selectedProperties is never copied and
            // keeps exactly this value.
            EncryptionLevel = Win32_OperatingSystemModel.EncryptionLevelValues._40bit;
            ForegroundApplicationBoost = Win32_OperatingSystemModel.ForegroundApplicationBoostValues.None;
            LargeSystemCache = Win32_OperatingSystemModel.LargeSystemCacheValues.MinimizeSystemCacheInRAM;
            // When "OSProductSuite" is not requested, OSProductSuite keeps SmallBusinessServer,
            // and this constructor never assigns IsOSProductSuiteNull. A caller cannot tell from
            // the member alone whether it was copied.
            OSProductSuite = Win32_OperatingSystemModel.OSProductSuiteValues.SmallBusinessServer;
            OSType = Win32_OperatingSystemModel.OSTypeValues.Unknown;
            ProductType = Win32_OperatingSystemModel.ProductTypeValues.Unknown;
            // SuiteMask likewise stays SEMAILBOX unless "SuiteMask" is in the list and the source
            // value passes HasOnlyNamedBits.
            SuiteMask = Win32_OperatingSystemModel.SuiteMaskValues.SEMAILBOX;

            // foreach over a null selectedProperties throws before any try block is entered, so
            // that exception leaves the constructor. An empty array leaves only the defaults. A
            // name listed twice is copied twice, and the second copy wins.
            foreach (var selectedProperty in selectedProperties)
            {
                // The try block sits inside the loop, so a failure on one requested name is logged
                // and the remaining names are still processed.
                try
                {
                    // Names are compared by ordinal, case-sensitive string equality, so "caption"
                    // matches nothing. A name with no case is skipped silently, with no log entry.
                    switch (selectedProperty)
                    {
                        // Each case copies the property its label names. If a label and its
                        // assignment fell out of step, the wrong member would be copied without
                        // any error or log entry.
                        case "BootDevice":
                            // If source is null, this case and every other matched case throw
                            // NullReferenceException. The catch logs one entry per matched name,
                            // and the loop moves on to the next name.
                            BootDevice = source.BootDevice;
                            break;
                        case "BuildNumber":
                            BuildNumber = source.BuildNumber;
                            break;
                        case "BuildType":
                            BuildType = source.BuildType;
                            break;
                        case "Caption":
                            // Caption and the other one-line cases have no Null flag to copy, the
                            // same as in the full constructor.
                            Caption = source.Caption;
                            break;
                        case "CodeSet":
                            CodeSet = source.CodeSet;
                            break;
                        case "CountryCode":
                            CountryCode = source.CountryCode;
                            break;
                        case "CreationClassName":
                            CreationClassName = source.CreationClassName;
                            break;
                        case "CSCreationClassName":
                            CSCreationClassName = source.CSCreationClassName;
                            break;
                        case "CSDVersion":
                            CSDVersion = source.CSDVersion;
                            break;
                        case "CSName":
                            CSName = source.CSName;
                            break;
                        case "CurrentTimeZone":
                            // For nullable properties the Null flag is set before the value is
                            // read. If the value getter then throws, the flag has already been
                            // copied and the value keeps its previous content.
                            IsCurrentTimeZoneNull = source.IsCurrentTimeZoneNull;
                            CurrentTimeZone = source.CurrentTimeZone;
                            break;
                        case "DataExecutionPrevention_32BitApplications":
                            // Here the flag and the value of a nullable property are copied in one
                            // case, so requesting the property name brings both. There is no case
                            // for the Is...Null names themselves, so a request for "IsDebugNull"
                            // is ignored silently.
                            IsDataExecutionPrevention_32BitApplicationsNull = source.IsDataExecutionPrevention_32BitApplicationsNull;
                            DataExecutionPrevention_32BitApplications = source.DataExecutionPrevention_32BitApplications;
                            break;
                        case "DataExecutionPrevention_Available":
                            IsDataExecutionPrevention_AvailableNull = source.IsDataExecutionPrevention_AvailableNull;
                            DataExecutionPrevention_Available = source.DataExecutionPrevention_Available;
                            break;
                        case "DataExecutionPrevention_Drivers":
                            IsDataExecutionPrevention_DriversNull = source.IsDataExecutionPrevention_DriversNull;
                            DataExecutionPrevention_Drivers = source.DataExecutionPrevention_Drivers;
                            break;
                        case "DataExecutionPrevention_SupportPolicy":
                            IsDataExecutionPrevention_SupportPolicyNull = source.IsDataExecutionPrevention_SupportPolicyNull;
                            // When this check rejects a value, the Null flag copied on the line
                            // above still stands, and it is paired with the default AlwaysOff.
                            if (Enum.IsDefined(typeof(DataExecutionPrevention_SupportPolicyValues), (Int32)source.DataExecutionPrevention_SupportPolicy) == true)
                            {
                                // As in the full constructor, the getter is read again here, after
                                // the check has passed.
                                DataExecutionPrevention_SupportPolicy = source.DataExecutionPrevention_SupportPolicy;
                            }
                            else
                            {
                                // No exception is thrown here, so the loop goes straight on to the
                                // next requested name after logging.
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.DataExecutionPrevention_SupportPolicy [" + source.DataExecutionPrevention_SupportPolicy + "]");
                            }
                            break;
                        case "Debug":
                            IsDebugNull = source.IsDebugNull;
                            // A throw from either getter in this case is logged under
                            // Win32_OperatingSystemModel.Debug. The key is built from the
                            // requested name, not from the getter that failed.
                            Debug = source.Debug;
                            break;
                        case "Description":
                            // Description is a single plain copy. A null result is stored and
                            // nothing else changes.
                            Description = source.Description;
                            break;
                        case "Distributed":
                            IsDistributedNull = source.IsDistributedNull;
                            Distributed = source.Distributed;
                            break;
                        case "EncryptionLevel":
                            IsEncryptionLevelNull = source.IsEncryptionLevelNull;
                            // A rejected value leaves _40bit in place while IsEncryptionLevelNull
                            // still reflects the source.
                            if (Enum.IsDefined(typeof(EncryptionLevelValues), (Int32)source.EncryptionLevel) == true)
                            {
                                EncryptionLevel = source.EncryptionLevel;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.EncryptionLevel [" + source.EncryptionLevel + "]");
                            }
                            break;
                        case "ForegroundApplicationBoost":
                            IsForegroundApplicationBoostNull = source.IsForegroundApplicationBoostNull;
                            if (Enum.IsDefined(typeof(ForegroundApplicationBoostValues), (Int32)source.ForegroundApplicationBoost) == true)
                            {
                                // The check that guards this assignment uses Enum.IsDefined, so
                                // only a single named member of ForegroundApplicationBoostValues
                                // gets here. A combined value goes to the else branch.
                                ForegroundApplicationBoost = source.ForegroundApplicationBoost;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.ForegroundApplicationBoost [" + source.ForegroundApplicationBoost + "]");
                            }
                            break;
                        case "FreePhysicalMemory":
                            IsFreePhysicalMemoryNull = source.IsFreePhysicalMemoryNull;
                            // Requesting "FreePhysicalMemory" copies only that value and its flag.
                            // The total sizes stay unassigned unless their names are requested
                            // too.
                            FreePhysicalMemory = source.FreePhysicalMemory;
                            break;
                        case "FreeSpaceInPagingFiles":
                            IsFreeSpaceInPagingFilesNull = source.IsFreeSpaceInPagingFilesNull;
                            FreeSpaceInPagingFiles = source.FreeSpaceInPagingFiles;
                            break;
                        case "FreeVirtualMemory":
                            IsFreeVirtualMemoryNull = source.IsFreeVirtualMemoryNull;
                            FreeVirtualMemory = source.FreeVirtualMemory;
                            break;
                        case "InstallDate":
                            IsInstallDateNull = source.IsInstallDateNull;
                            // IsInstallDateNull is copied before InstallDate. If the InstallDate
                            // getter throws, the flag from the source stays set and InstallDate
                            // keeps what it held before.
                            InstallDate = source.InstallDate;
                            break;
                        case "LargeSystemCache":
                            IsLargeSystemCacheNull = source.IsLargeSystemCacheNull;
                            // A rejected value leaves MinimizeSystemCacheInRAM in place while
                            // IsLargeSystemCacheNull still reflects the source.
                            if (Enum.IsDefined(typeof(LargeSystemCacheValues), (Int32)source.LargeSystemCache) == true)
                            {
                                LargeSystemCache = source.LargeSystemCache;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.LargeSystemCache [" + source.LargeSystemCache + "]");
                            }
                            break;
                        case "LastBootUpTime":
                            IsLastBootUpTimeNull = source.IsLastBootUpTimeNull;
                            LastBootUpTime = source.LastBootUpTime;
                            break;
                        case "LocalDateTime":
                            IsLocalDateTimeNull = source.IsLocalDateTimeNull;
                            LocalDateTime = source.LocalDateTime;
                            break;
                        case "Locale":
                            // Locale has no Null flag here either, so its case is a single
                            // assignment.
                            Locale = source.Locale;
                            break;
                        case "ManagementClassName":
                            ManagementClassName = source.ManagementClassName;
                            break;
                        case "Manufacturer":
                            Manufacturer = source.Manufacturer;
                            break;
                        case "MaxNumberOfProcesses":
                            IsMaxNumberOfProcessesNull = source.IsMaxNumberOfProcessesNull;
                            MaxNumberOfProcesses = source.MaxNumberOfProcesses;
                            break;
                        case "MaxProcessMemorySize":
                            IsMaxProcessMemorySizeNull = source.IsMaxProcessMemorySizeNull;
                            MaxProcessMemorySize = source.MaxProcessMemorySize;
                            break;
                        case "MUILanguages":
                            // MUILanguages is passed on as returned, with no flag and no check,
                            // the same as in the full constructor.
                            MUILanguages = source.MUILanguages;
                            break;
                        case "Name":
                            Name = source.Name;
                            break;
                        case "NumberOfLicensedUsers":
                            IsNumberOfLicensedUsersNull = source.IsNumberOfLicensedUsersNull;
                            NumberOfLicensedUsers = source.NumberOfLicensedUsers;
                            break;
                        case "NumberOfProcesses":
                            IsNumberOfProcessesNull = source.IsNumberOfProcessesNull;
                            NumberOfProcesses = source.NumberOfProcesses;
                            break;
                        case "NumberOfUsers":
                            IsNumberOfUsersNull = source.IsNumberOfUsersNull;
                            NumberOfUsers = source.NumberOfUsers;
                            break;
                        case "OperatingSystemSKU":
                            IsOperatingSystemSKUNull = source.IsOperatingSystemSKUNull;
                            // OperatingSystemSKU is copied with its flag but without any enum
                            // check, so any number from the source is stored.
                            OperatingSystemSKU = source.OperatingSystemSKU;
                            break;
                        case "Organization":
                            Organization = source.Organization;
                            break;
                        case "OriginatingNamespace":
                            OriginatingNamespace = source.OriginatingNamespace;
                            break;
                        case "OSArchitecture":
                            OSArchitecture = source.OSArchitecture;
                            break;
                        case "OSLanguage":
                            IsOSLanguageNull = source.IsOSLanguageNull;
                            OSLanguage = source.OSLanguage;
                            break;
                        case "OSProductSuite":
                            IsOSProductSuiteNull = source.IsOSProductSuiteNull;
                            // A rejected value leaves SmallBusinessServer in place while
                            // IsOSProductSuiteNull still reflects the source.
                            if (HasOnlyNamedBits(typeof(OSProductSuiteValues), (Int32)source.OSProductSuite))
                            {
                                // For example, if the named members were 1, 2 and 4, a value of 3
                                // would pass HasOnlyNamedBits and be stored, whereas
                                // Enum.IsDefined would reject it because 3 is not itself a member.
                                OSProductSuite = source.OSProductSuite;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.OSProductSuite [" + source.OSProductSuite + "]");
                            }
                            break;
                        case "OSType":
                            IsOSTypeNull = source.IsOSTypeNull;
                            // A rejected value leaves Unknown in place while IsOSTypeNull still
                            // reflects the source.
                            if (Enum.IsDefined(typeof(OSTypeValues), (Int32)source.OSType) == true)
                            {
                                // This is reached only when OSType is exactly one member of
                                // OSTypeValues. Combinations and unnamed numbers stay at Unknown.
                                OSType = source.OSType;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.OSType [" + source.OSType + "]");
                            }
                            break;
                        case "OtherTypeDescription":
                            OtherTypeDescription = source.OtherTypeDescription;
                            break;
                        case "PAEEnabled":
                            IsPAEEnabledNull = source.IsPAEEnabledNull;
                            // PAEEnabled is copied after IsPAEEnabledNull in the same case, so
                            // requesting "PAEEnabled" updates both.
                            PAEEnabled = source.PAEEnabled;
                            break;
                        case "PlusProductID":
                            PlusProductID = source.PlusProductID;
                            break;
                        case "PlusVersionNumber":
                            PlusVersionNumber = source.PlusVersionNumber;
                            break;
                        case "PortableOperatingSystem":
                            IsPortableOperatingSystemNull = source.IsPortableOperatingSystemNull;
                            PortableOperatingSystem = source.PortableOperatingSystem;
                            break;
                        case "Primary":
                            IsPrimaryNull = source.IsPrimaryNull;
                            Primary = source.Primary;
                            break;
                        case "ProductType":
                            IsProductTypeNull = source.IsProductTypeNull;
                            // A rejected value leaves Unknown in place while IsProductTypeNull
                            // still reflects the source.
                            if (Enum.IsDefined(typeof(ProductTypeValues), (Int32)source.ProductType) == true)
                            {
                                ProductType = source.ProductType;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.ProductType [" + source.ProductType + "]");
                            }
                            break;
                        case "RegisteredUser":
                            RegisteredUser = source.RegisteredUser;
                            break;
                        case "SerialNumber":
                            SerialNumber = source.SerialNumber;
                            break;
                        case "ServicePackMajorVersion":
                            IsServicePackMajorVersionNull = source.IsServicePackMajorVersionNull;
                            // Each service pack version has its own case. Requesting only
                            // "ServicePackMajorVersion" leaves the minor version and its flag
                            // unassigned by this constructor.
                            ServicePackMajorVersion = source.ServicePackMajorVersion;
                            break;
                        case "ServicePackMinorVersion":
                            IsServicePackMinorVersionNull = source.IsServicePackMinorVersionNull;
                            ServicePackMinorVersion = source.ServicePackMinorVersion;
                            break;
                        case "SizeStoredInPagingFiles":
                            IsSizeStoredInPagingFilesNull = source.IsSizeStoredInPagingFilesNull;
                            SizeStoredInPagingFiles = source.SizeStoredInPagingFiles;
                            break;
                        case "Status":                            
                            // Status is copied with no flag and no check. Requesting it has no
                            // effect on any other member.
                            Status = source.Status;
                            break;
                        case "SuiteMask":
                            IsSuiteMaskNull = source.IsSuiteMaskNull;
                            // A value with a bit that no member names is rejected here, and
                            // SEMAILBOX stays beside the copied IsSuiteMaskNull.
                            if (HasOnlyNamedBits(typeof(SuiteMaskValues), (Int32)source.SuiteMask))
                            {
                                // This is reached when every bit of the source mask belongs to a
                                // SuiteMaskValues member. The mask is stored as is, even when it
                                // combines several bits.
                                SuiteMask = source.SuiteMask;
                            }
                            else
                            {
                                _Logger.Error("Invalid value: Win32_OperatingSystemModel.SuiteMask [" + source.SuiteMask + "]");
                            }
                            break;
                        case "SystemDevice":
                            SystemDevice = source.SystemDevice;
                            break;
                        case "SystemDirectory":
                            SystemDirectory = source.SystemDirectory;
                            break;
                        case "SystemDrive":
                            SystemDrive = source.SystemDrive;
                            break;
                        case "TotalSwapSpaceSize":
                            IsTotalSwapSpaceSizeNull = source.IsTotalSwapSpaceSizeNull;
                            // The total-size cases copy a flag and a value each. Nothing links
                            // them to the free-space cases, so a caller must request every name it
                            // needs.
                            TotalSwapSpaceSize = source.TotalSwapSpaceSize;
                            break;
                        case "TotalVirtualMemorySize":
                            IsTotalVirtualMemorySizeNull = source.IsTotalVirtualMemorySizeNull;
                            TotalVirtualMemorySize = source.TotalVirtualMemorySize;
                            break;
                        case "TotalVisibleMemorySize":
                            IsTotalVisibleMemorySizeNull = source.IsTotalVisibleMemorySizeNull;
                            TotalVisibleMemorySize = source.TotalVisibleMemorySize;
                            break;
                        case "Version":
                            Version = source.Version;
                            break;
                        // WindowsDirectory is the last case. Any name that matches no case,
                        // including a differently cased or misspelled one, falls out of the switch
                        // with nothing assigned and nothing logged.
                        case "WindowsDirectory":
                            WindowsDirectory = source.WindowsDirectory;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The requested name is appended as given. Only names that matched a case can
                    // throw inside the switch, so every logged key is a real property name.
                    _Logger.Error("Win32_OperatingSystemModel." + selectedProperty, ex);
                }
            }
        }
    }
}
